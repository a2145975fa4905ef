/*
 * Defines a service that reads registration details and writes them back.
 */
using swiss.norrivio.swissqrcodereader.Dtos;

namespace swiss.norrivio.swissqrcodereader.Services;
 
public interface IRegistrierungsFileService
{
    RegistrierungsDetails LeseRegistrierungsDetails();
    void SchreibeRegistrierungsDetails(RegistrierungsDetails details);

}

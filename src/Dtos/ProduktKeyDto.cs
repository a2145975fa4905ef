/*
 * Holds a product key string with its name and firma, all init-only.
 */
namespace swiss.norrivio.swissqrcodereader.Dtos;

public class ProduktKeyDto
{
    public string KeyString { get; init; }
    public string Name { get; init; }
    public string Firma { get; init; }
}

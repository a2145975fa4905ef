/*
 * Carries a version number and a file name, both set only at initialization.
 */
namespace swiss.norrivio.swissqrcodereader.Dtos;

public class VersionResponse
{
    public string VersionsNummer { get; init; }
    public string DateiName { get; init; }
}

using System.IO;
using Newtonsoft.Json;
using swiss.norrivio.swissqrcodereader.Dtos;
using swiss.norrivio.swissqrcodereader.Resources;

namespace swiss.norrivio.swissqrcodereader.Services;

/// <summary>
/// Keeps the registration details as JSON in Konstanten.KeyDatei.
/// </summary>
public class RegistrierungsFileService : IRegistrierungsFileService
{
    public RegistrierungsDetails LeseRegistrierungsDetails()
    {
        return JsonConvert.DeserializeObject<RegistrierungsDetails>(File.ReadAllText(Konstanten.KeyDatei));
    }

    public void SchreibeRegistrierungsDetails(RegistrierungsDetails details)
    {
        // Windows refuses to create a hidden system file anew, so the existing one is opened and emptied.
        using var stream = new FileStream(Konstanten.KeyDatei, FileMode.OpenOrCreate, FileAccess.Write);
        stream.SetLength(0);
        using var writer = new StreamWriter(stream);
        writer.Write(JsonConvert.SerializeObject(details));
    }
}

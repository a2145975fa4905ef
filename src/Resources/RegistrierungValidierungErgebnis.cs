/*
 * Lists the possible outcomes of validating a registration, with Ok meaning success.
 */
namespace swiss.norrivio.swissqrcodereader.Resources;

public enum RegistrierungValidierungErgebnis
{
    Ok,
    ValidierungsFehler,
    TrialAbgelaufen,
    KeyNichtGefunden,
    DateiFehlerhaft,
    KeyGesperrt
}

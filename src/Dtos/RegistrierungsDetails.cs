/*
 * Holds registration details; key, name and firma are init-only, while creation time and the
 * nullable blocked flag stay settable.
 */
using System;

namespace swiss.norrivio.swissqrcodereader.Dtos;

public class RegistrierungsDetails
{
    public string KeyValue { get; init; }
    public string Name { get; init; }
    public string Firma { get; init; }
    public DateTime Erstellt { get; set; }
    public bool? Blockiert { get; set; }
}

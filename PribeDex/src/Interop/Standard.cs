using System.Collections.Generic;

namespace PribeDex.Interop;

/// <summary>
/// Allows us to specify a chosen standard to work with in the API.
/// </summary>
public class Standard
{
    public string IDString = string.Empty;

    public string Code = string.Empty;

    public string Country = string.Empty;

    public string Display = string.Empty;

    /// <summary>
    /// The constructor is private, so the static fields below are the only instances, and reference
    /// comparison identifies a standard.
    /// </summary>
    private Standard(string idIn, string stIni, string cIni, string dIni)
    {
        IDString = idIn;
        Code = stIni;
        Country = cIni;
        Display = dIni;
    }

    /// <summary>
    /// A default for use when a standard is required, but no specific one is available or relevant.
    /// </summary>
    public static readonly Standard CodeIndependent = new("CodeIndependent", "general", "n/a", "Code independent");

    /// <summary>
    /// Eurocodes for general use, where no country is available or specified.
    /// </summary>
    public static readonly Standard Eurocode = new("Eurocode", "EC", "common", "Eurocode");

    // Eurocodes for specific countries.
    public static readonly Standard EurocodeUK = new("EurocodeUK", "EC", "GB", "Eurocode (NA: British)");
    public static readonly Standard EurocodeDK = new("EurocodeDK", "EC", "DK", "Eurocode (NA: Danish)");
    public static readonly Standard EurocodeFI = new("EurocodeFI", "EC", "FIN", "Eurocode (NA: Finnish)");
    public static readonly Standard EurocodeDE = new("EurocodeDE", "EC", "D", "Eurocode (NA: German)");
    public static readonly Standard EurocodeHU = new("EurocodeHU", "EC", "H", "Eurocode (NA: Hungarian)");
    public static readonly Standard EurocodeNO = new("EurocodeNO", "EC", "N", "Eurocode (NA: Norwegian)");
    public static readonly Standard EurocodeSE = new("EurocodeSE", "EC", "S", "Eurocode (NA: Swedish)");
    public static readonly Standard EurocodePL = new("EurocodePL", "EC", "PL", "Eurocode (NA: Polish)");

    public static readonly Standard EurocodeRO = new("EurocodeRO", "EC", "RO", "Eurocode (NA: Romanian)");

    // All means of using this class.
    private static Dictionary<string, Standard> all = new()
    {
        { CodeIndependent.IDString, CodeIndependent },
        { Eurocode.IDString, Eurocode },
        { EurocodeUK.IDString, EurocodeUK },
        { EurocodeDK.IDString, EurocodeDK },
        { EurocodeFI.IDString, EurocodeFI },
        { EurocodeDE.IDString, EurocodeDE },
        { EurocodeHU.IDString, EurocodeHU },
        { EurocodeNO.IDString, EurocodeNO },
        { EurocodeSE.IDString, EurocodeSE },
        { EurocodePL.IDString, EurocodePL },
        { EurocodeRO.IDString, EurocodeRO }
    };

    public override string ToString()
    {
        return Display;
    }

    /// <summary>
    /// Unknown IDs and null return null rather than throwing. Lookup is case-sensitive.
    /// </summary>
    public static explicit operator Standard(string stringID)
    {
        if (stringID != null && all.ContainsKey(stringID))
            return all[stringID];

        return null;
    }
}

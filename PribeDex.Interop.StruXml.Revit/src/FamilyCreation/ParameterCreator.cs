/*
 * Turns a StruXml section description, given as code, type and size strings, into a dictionary of
 * named dimensions. GetParams passes one fresh dictionary through a chain of private matchers, and
 * each matcher first compares Fd_name_code and Fd_name_type with its own pair by exact,
 * case-sensitive equality, returning false on any difference. The first matcher that returns true
 * ends the chain and its dictionary is returned, while null comes back if none does. Only the
 * concrete matchers read Fd_name_size and add entries, converted with MilliMeterToFeet; the steel
 * and timber matchers accept their pair and add nothing, which gives an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.FamilyCreation;
using Data = PribeDex.Interop.StruXml.Data;

 internal class ParameterCreator
{
    //Parameter Name
    private const string Height = "h";
    /// <summary>
    /// Width and Height are the dictionary keys written for concrete rectangles and squares, and
    /// Diameter is both the token that must open a circle's size string and the key its value is
    /// stored under.
    /// </summary>
    private const string Width = "b";
    private const string Thickness = "t";
    private const string ThicknessFlange = "tf";
    private const string ThicknessWeb = "tw";
    private const string Radius = "r";
    private const string Diameter = "D";

    //Code
    private const string Concrete_Sections = "Concrete sections";
    private const string Steel_Sections = "Steel sections";
    private const string Timber_Sections = "Timber sections";

    //Type
    private const string Circle = "Circle";
    /// <summary>
    /// Rectangle is matched both under Concrete sections, where the size string is parsed, and
    /// under Timber sections, where it is not; the code string decides which matcher accepts.
    /// </summary>
    private const string Rectangle = "Rectangle";
    private const string Square = "Square";

    /// <summary>
    /// Steel type strings must equal Fd_name_type exactly, so "HE-A" matches but "HEA" or "he-a"
    /// does not, and such a section falls through every matcher to null.
    /// </summary>
    private const string CHS = "CHS";
    private const string HE_A = "HE-A";
    private const string HE_B = "HE-B";
    private const string HE_M = "HE-M";
    private const string I = "I";
    private const string IPE = "IPE";
    private const string KCKR = "KCKR";
    private const string KKR = "KKR";
    private const string LE = "LE";
    private const string LU = "LU";
    private const string T = "T";
    private const string TPS = "TPS";
    private const string U = "U";
    private const string UAP = "UAP";
    private const string UKB = "UKB";
    private const string UKC = "UKC";
    private const string UPE = "UPE";
    private const string UPE_Swedish = "UPE-Swedish";
    private const string VCKR = "VCKR";
    private const string VKR = "VKR";
    private const string Z = "Z";

    /// <summary>
    /// Timber type strings must also match exactly, and "SawnLumber" has no space while "Dressed
    /// lumber" has one.
    /// </summary>
    private const string Dressed_lumber = "Dressed lumber";
    private const string Glulam = "Glulam";
    private const string SawnLumber = "SawnLumber";



    /// <summary>
    /// Accepts a size such as "D 300": splitting on single spaces must give exactly two tokens, the
    /// first exactly "D", and the second is parsed and stored under Diameter after
    /// MilliMeterToFeet. A double space, as in "D  300", yields three tokens and the match fails.
    /// </summary>
    private bool Concrete_Sections_Circle(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Concrete_Sections || section.Fd_name_type != Circle)
            return false;
        var lst = section.Fd_name_size.Split(new char[] { ' ' }).ToList();
        if (lst.Count != 2)
            return false;

        if (lst[0] != Diameter)
            return false;

        double d;
        // The diameter is parsed with double.TryParse's default, current-culture settings, whereas
        // the rectangle matcher fixes the invariant culture.
        if (!double.TryParse(lst[1], out d))
            return false;

        parameters.Add(Diameter, d.MilliMeterToFeet());


        return true;
    }

    /// <summary>
    /// Expects width and height separated by a lowercase 'x', as in "300x600", which stores Width
    /// as MilliMeterToFeet(300) and Height as MilliMeterToFeet(600). An uppercase 'X' leaves a
    /// single token and the match fails.
    /// </summary>
    private bool Concrete_Sections_Rectangle(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Concrete_Sections || section.Fd_name_type != Rectangle)
            return false;
        var lst = section.Fd_name_size.Split(new char[] { 'x' }).ToList();
        if (lst.Count != 2)
            return false;

        double b, h;

        // The invariant culture with NumberStyles.Float accepts a dot decimal point, a sign, an
        // exponent and surrounding spaces, so "300.5 x 600" also parses.
        if (!double.TryParse(lst[0], NumberStyles.Float, CultureInfo.InvariantCulture, out b))
            return false;
        if (!double.TryParse(lst[1], NumberStyles.Float, CultureInfo.InvariantCulture, out h))
            return false;

        // Both values are parsed before either is added, so a failure on the height leaves the
        // dictionary unchanged.
        parameters.Add(Width, b.MilliMeterToFeet());
        parameters.Add(Height, h.MilliMeterToFeet());


        return true;
    }

    /// <summary>
    /// The whole size string is one number that becomes both sides, so "400" stores Width and
    /// Height each as MilliMeterToFeet(400), while a size like "400x400" fails to parse and the
    /// section gets null.
    /// </summary>
    private bool Concrete_Sections_Square(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Concrete_Sections || section.Fd_name_type != Square)
            return false;


        double d;

        if (!double.TryParse(section.Fd_name_size, out d))
            return false;

        parameters.Add(Width, d.MilliMeterToFeet());
        parameters.Add(Height, d.MilliMeterToFeet());


        return true;
    }

    /// <summary>
    /// Like each steel matcher below, this checks only the code and type pair and returns true
    /// without reading Fd_name_size, so GetParams returns an empty dictionary for these profiles.
    /// </summary>
    private bool Steel_Sections_CHS(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != CHS)
            return false;


        return true;
    }

    private bool Steel_Sections_HE_A(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != HE_A)
            return false;


        return true;
    }

    private bool Steel_Sections_HE_B(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != HE_B)
            return false;


        return true;
    }

    private bool Steel_Sections_HE_M(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != HE_M)
            return false;


        return true;
    }

    private bool Steel_Sections_I(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != I)
            return false;


        return true;
    }

    private bool Steel_Sections_IPE(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != IPE)
            return false;


        return true;
    }

    private bool Steel_Sections_KCKR(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != KCKR)
            return false;


        return true;
    }

    private bool Steel_Sections_KKR(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != KKR)
            return false;


        return true;
    }

    private bool Steel_Sections_LE(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != LE)
            return false;


        return true;
    }

    private bool Steel_Sections_LU(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != LU)
            return false;


        return true;
    }

    private bool Steel_Sections_T(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != T)
            return false;


        return true;
    }

    private bool Steel_Sections_TPS(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != TPS)
            return false;


        return true;
    }

    private bool Steel_Sections_U(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != U)
            return false;


        return true;
    }

    private bool Steel_Sections_UAP(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != UAP)
            return false;


        return true;
    }

    private bool Steel_Sections_UKB(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != UKB)
            return false;


        return true;
    }

    private bool Steel_Sections_UKC(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != UKC)
            return false;


        return true;
    }

    private bool Steel_Sections_UPE(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != UPE)
            return false;


        return true;
    }

    private bool Steel_Sections_UPE_Swedish(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != UPE_Swedish)
            return false;


        return true;
    }

    private bool Steel_Sections_VCKR(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != VCKR)
            return false;


        return true;
    }

    private bool Steel_Sections_VKR(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != VKR)
            return false;


        return true;
    }

    private bool Steel_Sections_Z(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Steel_Sections || section.Fd_name_type != Z)
            return false;


        return true;
    }

    /// <summary>
    /// The timber matchers behave the same way: a matching pair returns true with no entries added.
    /// </summary>
    private bool Timber_Sections_Dressed_lumber(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Timber_Sections || section.Fd_name_type != Dressed_lumber)
            return false;


        return true;
    }

    private bool Timber_Sections_Glulam(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Timber_Sections || section.Fd_name_type != Glulam)
            return false;


        return true;
    }

    /// <summary>
    /// Unlike the concrete rectangle, a timber rectangle's size string is not split or parsed.
    /// </summary>
    private bool Timber_Sections_Rectangle(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Timber_Sections || section.Fd_name_type != Rectangle)
            return false;


        return true;
    }

    private bool Timber_Sections_SawnLumber(Data.Section_type section, Dictionary<string, double> parameters)
    {
        if (section.Fd_name_code != Timber_Sections || section.Fd_name_type != SawnLumber)
            return false;


        return true;
    }

    /// <summary>
    /// No two matchers accept the same code and type pair, so at most one can return true and the
    /// order of the checks does not change the result. A new dictionary is made on each call, and
    /// matchers add entries only after all their checks pass, so an earlier false leaves it empty.
    /// </summary>
    public Dictionary<string, double>? GetParams(Data.Section_type section)
    {
        Dictionary<string, double> parameters = new();

        if (Concrete_Sections_Circle(section, parameters))
            return parameters;
        if (Concrete_Sections_Rectangle(section, parameters))
            return parameters;
        if (Concrete_Sections_Square(section, parameters))
            return parameters;
        if (Steel_Sections_CHS(section, parameters))
            return parameters;
        if (Steel_Sections_HE_A(section, parameters))
            return parameters;
        if (Steel_Sections_HE_B(section, parameters))
            return parameters;
        if (Steel_Sections_HE_M(section, parameters))
            return parameters;
        if (Steel_Sections_I(section, parameters))
            return parameters;
        if (Steel_Sections_IPE(section, parameters))
            return parameters;
        if (Steel_Sections_KCKR(section, parameters))
            return parameters;
        if (Steel_Sections_KKR(section, parameters))
            return parameters;
        if (Steel_Sections_LE(section, parameters))
            return parameters;
        if (Steel_Sections_LU(section, parameters))
            return parameters;
        if (Steel_Sections_T(section, parameters))
            return parameters;
        if (Steel_Sections_TPS(section, parameters))
            return parameters;
        if (Steel_Sections_U(section, parameters))
            return parameters;
        if (Steel_Sections_UAP(section, parameters))
            return parameters;
        if (Steel_Sections_UKB(section, parameters))
            return parameters;
        if (Steel_Sections_UKC(section, parameters))
            return parameters;
        if (Steel_Sections_UPE(section, parameters))
            return parameters;
        if (Steel_Sections_UPE_Swedish(section, parameters))
            return parameters;
        if (Steel_Sections_VCKR(section, parameters))
            return parameters;
        if (Steel_Sections_VKR(section, parameters))
            return parameters;
        if (Steel_Sections_Z(section, parameters))
            return parameters;
        if (Timber_Sections_Dressed_lumber(section, parameters))
            return parameters;
        if (Timber_Sections_Glulam(section, parameters))
            return parameters;
        if (Timber_Sections_Rectangle(section, parameters))
            return parameters;
        if (Timber_Sections_SawnLumber(section, parameters))
            return parameters;

        // Reached when the code and type pair is unknown, or when a concrete section's size string
        // fails to split or parse.
        return null;
    }



}

using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Common
{
    /// <summary>
    /// Mapping target meaning "use the default material or section".
    /// </summary>
    public class Default
    {
        public override string ToString() => "Default";
    }

    public enum BarType { Beam, Column }

    /// <summary>
    /// A StruXML section together with the kind of bar that uses it.
    /// </summary>
    public class StruXmlSection
    {
        public Section_type SectionType { get; }
        public BarType BarType { get; }
        public string Name => SectionType.Name;

        public StruXmlSection(Section_type sectionType, BarType barType)
        {
            SectionType = sectionType;
            BarType = barType;
        }
    }

    /// <summary>
    /// The StruXML side of a mapping: a Material_type, Section_type, StruXmlSection or Default, matched by Text.
    /// </summary>
    public class StruXmlElement
    {
        public object Element_ { get; }
        public string Text { get; }
        public Material_type Material => Element_ as Material_type;
        public Section_type Section => Element_ as Section_type ?? (Element_ as StruXmlSection)?.SectionType;

        public StruXmlElement(object element)
        {
            Element_ = element;
            Text = GetText(element);
        }

        public static string GetText(object element) => element switch
        {
            Material_type material => material.Name,
            Section_type section => section.Name,
            StruXmlSection section => section.Name,
            _ => element?.ToString()
        };
    }

    /// <summary>
    /// The Revit side of a mapping: a material or family type (or Default), matched by Text.
    /// </summary>
    public class RevitElement
    {
        public object Element_ { get; }
        public string Text { get; }

        public RevitElement(Element element)
        {
            Element_ = element;
            Text = GetText(element);
        }

        /// <summary>
        /// A target that is no Revit element (Default, or a choice such as "None"), shown as text.
        /// </summary>
        public RevitElement(object element, string text)
        {
            Element_ = element;
            Text = text;
        }

        public static string GetText(Element element) => element is FamilySymbol symbol ? symbol.FamilyName + ": " + symbol.Name : element.Name;
    }
}

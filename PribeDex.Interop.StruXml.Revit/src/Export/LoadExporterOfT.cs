/*
 * Abstract base for load exporters: it holds the coordinate transformation service, a hash order
 * counter, and six fixed string keys named after force and moment axes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Export.Interfaces;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export;

internal abstract class LoadExporter<T>(ViewModel settings, ITransformationService transformationService)
    : BaseExporter<T>(settings)
    where T : ICommonProperties
{
    protected static readonly string forceXGuid = "ForceXGuid";
    protected static readonly string forceYGuid = "ForceYGuid";
    protected static readonly string forceZGuid = "ForceZGuid";
    protected static readonly string momentXGuid = "MomentXGuid";
    protected static readonly string momentYGuid = "MomentYGuid";
    protected static readonly string momentZGuid = "MomentZGuid";

    protected readonly ITransformationService transformationService = transformationService;

    /// <summary>
    /// Instance field, not static, so each exporter instance keeps its own value, starting at zero.
    /// </summary>
    protected int hashOrderId;
}

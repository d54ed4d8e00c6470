using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.ViewModels
{
    /// <summary>
    /// Edge connections of walls: the wall parameters naming the connection of each edge (and the
    /// edge's id), and the project's library of line connection types, kept as XML in the
    /// additional data of the project information.
    /// </summary>
    internal static class WallEdgeConnectionsVM
    {
        public static string TopName => "Edge connection top";
        public static string BottomName => "Edge connection bottom";
        public static string LeftName => "Edge connection left";
        public static string RightName => "Edge connection right";
        public static string TopIdName => "Edge connection top id";
        public static string BottomIdName => "Edge connection bottom id";
        public static string LeftIdName => "Edge connection left id";
        public static string RightIdName => "Edge connection right id";

        /// <summary>The project's line connection types; empty when none are stored.</summary>
        public static List<Rigidity_datalib_type3> GetEdgeConnections(Document document)
        {
            var xml = document.ProjectInformation.GetAdditionalData(AdditionalDataKeys.EdgeConnections);
            if (string.IsNullOrEmpty(xml)) return new List<Rigidity_datalib_type3>();
            using (var reader = new StringReader(xml))
                return (List<Rigidity_datalib_type3>)new XmlSerializer(typeof(List<Rigidity_datalib_type3>)).Deserialize(reader);
        }
    }
}

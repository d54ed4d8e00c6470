/*
 * Pairs a load with its load case, keeping both the Revit id and the StruXml GUID of each as
 * strings.
 */
namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    public class LoadDependency
    {
        #region Properties

        public string LoadRevitId { get; set; }

        public string LoadStruXmlGuid { get; set; }


        public string LoadCaseRevitId { get; set; }

        public string LoadCaseStruXmlGuid { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Every property starts as an empty string rather than null, so it can be read or compared
        /// before it is set.
        /// </summary>
        public LoadDependency()
        {
            LoadRevitId = "";
            LoadStruXmlGuid = "";
            LoadCaseRevitId = "";
            LoadCaseStruXmlGuid = "";
        }
        #endregion Constructor
    }
}

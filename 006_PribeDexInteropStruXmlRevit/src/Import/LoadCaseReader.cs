/*
 * Creates Revit load cases from database load cases and tags each one with an Identity that holds
 * the database GUID and last-change date. The constructor picks the first LoadNature in the
 * document and the "Dead Loads" subcategory of "Structural Load Cases". Every load case then
 * reuses that nature and category.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using Category = Autodesk.Revit.DB.Category;


namespace PribeDex.Interop.StruXml.Revit.Import
{
    public class LoadCaseReader : BaseReader
    {
        #region Private fields
        private readonly LoadNature nature;
        private readonly Category category;
        #endregion

        #region Constructor
        public LoadCaseReader(ExternalCommandData commandData, Action<double?, LogEntry> log) : base(commandData, log)
        {
            //Get nature
            List<LoadNature> natures = document.GetElements<LoadNature>();
            // With no LoadNature in the document, nature stays null and ReadLoadCase creates
            // nothing and logs nothing.
            nature = natures.Count > 0 ? natures[0] : null;

            //Get category
            Categories categories = document.Settings.Categories;
            // Categories are found by their English names. If the subcategory is missing, category
            // stays null and NewLoadCase gets a null category.
            foreach (Category mainCategory in categories)
            {
                //Loop till it is an main cateogry
                if (mainCategory.Name != "Structural Load Cases") continue;

                //Loop till it is the subcategory
                foreach (Category c in mainCategory.SubCategories)
                {
                    if (c.Name != "Dead Loads") continue;

                    category = c;
                    break;
                }
                // The outer loop stops at the first "Structural Load Cases" category, whether or
                // not its subcategory was found.
                break;
            }
        }
        #endregion

        #region Public methods
        #region Read loads
        /// <summary>
        /// Method for reading and inserting load cases into database.
        /// </summary>
        public void ReadLoadCases(List<Load_case_type> loadCases)
        {
            if (loadCases == null) return;
            foreach (Load_case_type loadCase in loadCases)
            {
                ReadLoadCase(loadCase);
            }
        }

        /// <summary>
        /// Method to read a Load Case from the database.
        /// </summary>
        /// <param name="loadCase"></param>
        public void ReadLoadCase(Load_case_type loadCase)
        {
            if (nature != null)
            {
                LoadCase revitLoadCase = document.Create.NewLoadCase(loadCase.Name, nature, category);

                if (revitLoadCase != null)
                {
                    // new Guid(string) throws when loadCase.Guid is not a valid GUID. HasChanged
                    // starts as false, so the new case is marked unchanged.
                    Identity identity = new Identity(new Guid(loadCase.Guid), loadCase.Last_change, false);
                    AnalyticalSchemas.SetEntity(revitLoadCase, identity);
                }
            }
        }

        #endregion
        #endregion
    }
}

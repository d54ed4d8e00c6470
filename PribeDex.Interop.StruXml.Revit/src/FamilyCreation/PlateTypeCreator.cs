/*
 * Creates floor, slab-foundation and wall types with a given thickness and material, reusing a
 * type made earlier for the same name and material. Each public method follows the same path. It
 * looks up an existing type by its stored creation id, or else copies a generic template type
 * through FamilyHandler. It then sets the width and material of compound-structure layer 0, writes
 * the structure back and tags the type with the creation id. Missing templates and copy failures
 * are errors that return null; a material that cannot be created or assigned is only a warning,
 * and the type is still returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit.FamilyCreation
{
    internal class PlateTypeCreator : BaseCreator
    {
        private FamilyHandler familyHandler;
        private MaterialCreator materialCreator;

        private static string missingTemplateErrorMessage = "Creation failed because of missing family template.";
        private static string unknownMaterialErrorMessage = "Cannot associate material because of unknown reason.";
        private static string unknownCreationErrorMessage = "Creation failed because of unknown reason.";
        /// <summary>
        /// Key under which the name-plus-material id is stored on each created type and searched by
        /// Exists.
        /// </summary>
        private static string creationIdName = "Creation Id";

        public PlateTypeCreator(Document document, Action<double?, LogEntry> log) : base(document, log)
        {
            familyHandler = new FamilyHandler(document);
            materialCreator = new MaterialCreator(document, log);
        }

        public FloorType CreateNewFloor(string name, double thickness, StruXml.Data.Material_type material)
        {
            IEnumerable<FloorType> elementTypes = document.GetElementsOfType<FloorType>().Select(x => x as FloorType);
            // Example: name "Slab 200" with material GUID g gives id "Slab 200 g", so the same
            // name with another material yields a separate type.
            string id = name + " " + material.Guid;
            FloorType foundType = Exists(elementTypes, id);
            if (foundType != null)
            {
                return foundType;
            }

            // The template is the first FloorType in the "Floor" family whose name contains
            // "Generic"; a document without one cannot create floors.
            FloorType foundTemplate = elementTypes.FirstOrNull(x => x.FamilyName == "Floor" && x.Name.Contains("Generic"));
            if (foundTemplate == null)
            {
                ErrorReport(name, missingTemplateErrorMessage);
                return null;
            }

            FloorType create = null;
            try
            {
                // Any exception from the copy is logged as an error, and the method returns null
                // before the structure is touched.
                create = familyHandler.CreateNewType(foundTemplate, name, Guid.NewGuid());
            }
            catch (Exception)
            {
                ErrorReport(name, unknownCreationErrorMessage);
                return null;
            }

            CompoundStructure cs = create.GetCompoundStructure();
            // Only layer 0 is resized. Thickness arrives in meters and Revit stores feet, e.g. 0.2
            // m becomes about 0.656 ft.
            cs.SetLayerWidth(0, Extensions.MeterToFeet(thickness));
            Material mt = materialCreator.Create(material);
            if (mt == null)
            {
                // A missing material leaves layer 0 with the template's material and only warns.
                WarningReport(name, unknownMaterialErrorMessage);
            }
            else
            {
                try
                {
                    cs.SetMaterialId(0, mt.Id);
                }
                catch (Exception)
                {
                    WarningReport(name, unknownMaterialErrorMessage);
                }
            }

            // Edits to cs take effect on the type only when the structure is written back here.
            create.SetCompoundStructure(cs);

            // The tag is written only after the layer changes, and from then on a call with this
            // name and material returns this type.
            create.SetAdditionalData(creationIdName, id);

            return create;
        }

        public FloorType CreateNewSlabFoundation(string name, double thickness, StruXml.Data.Material_type material)
        {
            IEnumerable<FloorType> elementTypes = document.GetElementsOfType<FloorType>().Select(x => x as FloorType);
            string id = name + " " + material.Guid;
            FloorType foundType = Exists(elementTypes, id);
            if (foundType != null)
            {
                return foundType;
            }

            // Same steps as CreateNewFloor, but the template is a FloorType in the "Foundation
            // Slab" family with that text in its name.
            FloorType foundTemplate = elementTypes.FirstOrNull(x => x.FamilyName == "Foundation Slab" && x.Name.Contains("Foundation Slab"));
            if (foundTemplate == null)
            {
                ErrorReport(name, missingTemplateErrorMessage);
                return null;
            }

            FloorType create = null;
            try
            {
                create = familyHandler.CreateNewType(foundTemplate, name, Guid.NewGuid());
            }
            catch (Exception)
            {
                ErrorReport(name, unknownCreationErrorMessage);
                return null;
            }

            CompoundStructure cs = create.GetCompoundStructure();
            cs.SetLayerWidth(0, Extensions.MeterToFeet(thickness));
            Material mt = materialCreator.Create(material);
            if (mt == null)
            {
                WarningReport(name, unknownMaterialErrorMessage);
            }
            else
            {
                try
                {
                    cs.SetMaterialId(0, mt.Id);
                }
                catch (Exception)
                {
                    WarningReport(name, unknownMaterialErrorMessage);
                }
            }

            create.SetCompoundStructure(cs);

            create.SetAdditionalData(creationIdName, id);

            return create;
        }

        public WallType CreateNewWall(string name, double thickness, StruXml.Data.Material_type material)
        {
            IEnumerable<WallType> elementTypes = document.GetElementsOfType<WallType>().Select(x => x as WallType);
            string id = name + " " + material.Guid;
            WallType foundType = Exists(elementTypes, id);
            if (foundType != null)
            {
                return foundType;
            }

            // Walls copy the first "Basic Wall" type whose name contains "Generic".
            WallType foundTemplate = elementTypes.FirstOrNull(x => x.FamilyName == "Basic Wall" && x.Name.Contains("Generic"));
            if (foundTemplate == null)
            {
                ErrorReport(name, missingTemplateErrorMessage);
                return null;
            }

            WallType create = null;
            try
            {
                create = familyHandler.CreateNewType(foundTemplate, name, Guid.NewGuid());
            }
            catch (Exception)
            {
                ErrorReport(name, unknownCreationErrorMessage);
                return null;
            }

            CompoundStructure cs = create.GetCompoundStructure();
            cs.SetLayerWidth(0, Extensions.MeterToFeet(thickness));
            Material mt = materialCreator.Create(material);
            if (mt == null)
            {
                WarningReport(name, unknownMaterialErrorMessage);
            }
            else
            {
                try
                {
                    cs.SetMaterialId(0, mt.Id);
                }
                catch (Exception)
                {
                    WarningReport(name, unknownMaterialErrorMessage);
                }
            }

            create.SetCompoundStructure(cs);

            create.SetAdditionalData(creationIdName, id);

            return create;
        }

        /// <summary>
        /// Returns the first element whose stored creation id equals id, or null when none matches.
        /// </summary>
        private T Exists<T>(IEnumerable<T> collection, string id)
            where T : Element => collection.FirstOrDefault(x => x.GetAdditionalData(creationIdName) == id);
    }
}

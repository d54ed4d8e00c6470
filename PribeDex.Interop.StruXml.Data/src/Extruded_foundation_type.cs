#pragma warning disable 1591

namespace PribeDex.Interop.StruXml.Data {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("extruded_foundation_type", Namespace="urn:pribedex")]
    public class Extruded_foundation_type {
        
        [System.Xml.Serialization.XmlIgnore()]
        private bool _above;

        [System.Xml.Serialization.XmlIgnore()]
        private List<XmlAttribute> _anyAttribute;

        public Extruded_foundation_type() {
            this.Region = new Region_type();
            this._anyAttribute = new List<XmlAttribute>();
        }

        public string ShapeEvaluator()
        {
            PribeDex.Interop.StruXml.Data.Geometry.BoundingCuboid boundingCube =
                this.Region.Contour[0].GetCuboid();

            double xlength = Geometry.Statics.GildByEpsilon(boundingCube.Max.X - boundingCube.Min.X) * 1000;
            double ylength = Geometry.Statics.GildByEpsilon(boundingCube.Max.Y - boundingCube.Min.Y) * 1000;
            double zlength = Geometry.Statics.GildByEpsilon(this.Thickness) * 1000;

            if (this.Region.Contour.Count == 1)
            {
                if (this.Region.Contour[0].Edge.Count == 4)
                {
                    return "Cuboid" + ": " + xlength + "mm"
                                    + " * " + ylength + "mm"
                                    + " * " + zlength + "mm";
                }
                else if (this.Region.Contour[0].Edge.Count == 1)
                {
                    return "Cylinder" + ": radius " + (xlength / 2)
                                      + "mm, height " + zlength + "mm";
                }
            }

            return "Unregular Shape" + ": " + xlength + "mm"
                    + " * " + ylength + "mm"
                    + " * " + zlength + "mm";
        }

        [System.Xml.Serialization.XmlElementAttribute("region")]
        public Region_type Region { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("cuboid_plinth")]
        public Foundation_plinth_type Cuboid_plinth { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("thickness")]
        public double Thickness { get; set; }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("above")]
        public bool Above {
            get {
                return this._above;
            }
            set {
                this._above = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public List<XmlAttribute> AnyAttribute {
            get {
                return this._anyAttribute;
            }
            set {
                this._anyAttribute = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return ((this.AnyAttribute != null) 
                            && (0 != this.AnyAttribute.Count));
            }
        }
    }
}

#pragma warning restore 1591

namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    using System.Linq;
    using System;
    using System.Collections.Generic;

    using PribeDex.Interop.StruXml.Data.Geometry;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("polyhedron_type", Namespace="urn:pribedex")]
    public class Polyhedron_type {
        public Polyhedron_type(bool intialize) {
            if (intialize) {
                this.Initialize();
            }
        }

        private void Initialize() {
            this.Vertices_in_index_order = new List<Point_type_3d>();
            this.Visible_edge = new List<Ts_visible_edge_type>();
            this.Surface = new List<Ts_surface_type>();
        }

        #region Shape evaluation

        // Wrapper function for polyhedron geometries with non-structured or indexed vertice data
        public BoundingCuboid GetBoundingCuboid() {
            var bbc = new BoundingCuboid(true);
            foreach (var vertex in this.Vertices_in_index_order) {
                bbc.Expand(vertex);
            }
            return bbc;
        }

        public String ShapeEvaluator() {
            var bc = this.GetBoundingCuboid();
            var xAxisLength = (bc.Max.X - bc.Min.X).GildByEpsilon() * 1000;
            var yAxisLength = (bc.Max.Y - bc.Min.Y).GildByEpsilon() * 1000;
            var zAxisLength = (bc.Max.Z - bc.Min.Z).GildByEpsilon() * 1000;

            String shapeStatistics = "Unregular Shape: " + xAxisLength.ToString() + "mm * " + yAxisLength.ToString() + "mm * " + zAxisLength.ToString() + "mm";

            // order the vertice list by z-values
            var orderedVertices = this.Vertices_in_index_order.OrderBy(x => x.Z).ToList();

            // asign vertices to z layers
            // @note 2019.09.09. Assumes that z values are constant on the layers
            var zLayers = new List<List<Point_type_3d>>();
            zLayers.Add(new List<Point_type_3d>() { orderedVertices[0] });

            // @note: assumes, that relevant polyhedra are not especially
            // lengthy, thus performs calculations in an inefficient manner.
            for (int v = 1, vn = orderedVertices.Count(); v < vn; ++v) {
                if (!orderedVertices[v].Z.EqualByDistance(orderedVertices[v - 1].Z)) {
                    zLayers.Add(new List<Point_type_3d>());
                }

                zLayers[zLayers.Count - 1].Add(orderedVertices[v]);

                if (zLayers.Count > 5) {
                    return shapeStatistics;
                }
            }

            // count the vertices on each z layer
            if (2 == zLayers.Count) {
                if (4 == zLayers[0].Count) {
                    if (1 == zLayers[1].Count) {
                        shapeStatistics = "Pyramid: base width " + xAxisLength.ToString() + "mm, height " + zAxisLength.ToString() + "mm";
                    }
                    else if (zLayers[0].Count == zLayers[1].Count) {
                        var rOne = Polyhedron_type.GetRadius(zLayers[0]);
                        var rTwo = Polyhedron_type.GetRadius(zLayers[1]);
                        if (rOne.EqualByDistance(rTwo)) {
                            shapeStatistics = "Cuboid: " + xAxisLength.ToString() + "mm * " + yAxisLength.ToString() + "mm * " + zAxisLength.ToString() + "mm";
                        }
                        else {
                            shapeStatistics = "Truncated Pyramid: base width " + xAxisLength.ToString() + "mm, height " + zAxisLength.ToString() + "mm";
                        }
                    }
                }
                else if (Statics.CircleDivisionLess <= zLayers[0].Count) {
                    if (1 == zLayers[1].Count) {
                        shapeStatistics = "Cone: base radius " + (xAxisLength / 2).ToString() + "mm, height " + zAxisLength.ToString() + "mm";
                    }
                    else if (zLayers[0].Count == zLayers[1].Count) {
                        var rOne = Polyhedron_type.GetRadius(zLayers[0]);
                        var rTwo = Polyhedron_type.GetRadius(zLayers[1]);
                        if (rOne.EqualByDistance(rTwo)) {
                            shapeStatistics = "Cylinder: radius " + (xAxisLength / 2).ToString() + "mm, height " + zAxisLength.ToString() + "mm";
                        }
                        else {
                            shapeStatistics = "Truncated Cone: base radius " + (xAxisLength / 2).ToString() + "mm, height " + zAxisLength.ToString() + "mm";
                        }
                    }
                }
            }
            else if (2 < zLayers.Count) {
                int minVertexCount = Int32.MaxValue;
                foreach (var zL in zLayers) {
                    if (zL.Count < minVertexCount) {
                        minVertexCount = zL.Count;
                    }
                }

                bool verticesCountScalable = true;
                foreach (var zL in zLayers) {
                    if (0 != zL.Count % minVertexCount) {
                        verticesCountScalable = false;
                        break;
                    }
                }

                if (verticesCountScalable) {
                    if (4 == minVertexCount) {
                        shapeStatistics = "Rectangular Calyx: width " + xAxisLength.ToString() + "mm, height " + zAxisLength.ToString() + "mm";
                    }
                    else if (Statics.CircleDivisionLess <= minVertexCount) {
                        shapeStatistics = "Circular Calyx: radius " + (xAxisLength / 2).ToString() + "mm, height " + zAxisLength.ToString() + "mm";
                    }
                }
            }

            return shapeStatistics;
        }

        private static double GetRadius (List<Point_type_3d> pointGroup) {
            var center = Calculation.GetCentroid(pointGroup);
            return (pointGroup[0] - center).Length();
        }
        #endregion Shape evaluation

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private List<Point_type_3d> _vertices_in_index_order;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("vertices_in_index_order")]
        [System.Xml.Serialization.XmlArrayItemAttribute("vertex", Namespace="urn:pribedex")]
		public List<Point_type_3d> Vertices_in_index_order {
            get {
                return this._vertices_in_index_order;
            }
            set {
                this._vertices_in_index_order = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private List<Ts_visible_edge_type> _visible_edge;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("visible_edge")]
		public List<Ts_visible_edge_type> Visible_edge {
            get {
                return this._visible_edge;
            }
            set {
                this._visible_edge = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Visible_edgeSpecified {
            get {
                return this.Visible_edge != null && this.Visible_edge.Count != 0;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private List<Ts_surface_type> _surface;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("surface")]
		public List<Ts_surface_type> Surface {
            get {
                return this._surface;
            }
            set {
                this._surface = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("fillmode")]
		[System.ComponentModel.DefaultValueAttribute(((uint)(1)))]
		// Not serialized by default
		public uint Fillmode {
            get {
                return this._fillmode;
            }
            set {
                this._fillmode = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("fillcolor")]
		[System.ComponentModel.DefaultValueAttribute(((uint)(0)))]
		// Not serialized by default
		public uint Fillcolor {
            get {
                return this._fillcolor;
            }
            set {
                this._fillcolor = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
		// Not serialized by default
		private uint _fillmode = ((uint)(1));
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
		private uint _fillcolor;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private List<System.Xml.XmlAttribute> _anyAttribute;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
		public List<System.Xml.XmlAttribute> AnyAttribute {
            get {
                return this._anyAttribute;
            }
            set {
                this._anyAttribute = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified {
            get {
                return AnyAttribute != null && AnyAttribute.Count > 0;
            }
        }

        public Polyhedron_type() {
            this._vertices_in_index_order = new List<Point_type_3d>();
            this._visible_edge = new List<Ts_visible_edge_type>();
            this._surface = new List<Ts_surface_type>();
            this._anyAttribute = new List<System.Xml.XmlAttribute>();
        }
    }
}

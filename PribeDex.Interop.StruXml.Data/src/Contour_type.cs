using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using PribeDex.Interop.StruXml.Data.Geometry;

namespace PribeDex.Interop.StruXml.Data
{

	[GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	[Serializable]
	[XmlType("contour_type", Namespace="urn:pribedex")]
	public class Contour_type
	{
	    public Contour_type(bool intialize = false)
	    {
	        if (intialize)
	        {
	            this.Initialize();
	        }
	    }

	    public void Initialize()
	    {
	        this.Edge = new List<Edge_type>();
	    }

	    public static Contour_type StraightContour(List<Point_type_3d> point)
	    {
	        Contour_type cont = new Contour_type(true);
	        int i = 1;
	        for (; i < point.Count; i++)
	        {
	            cont.Edge.Add(Edge_type.CreateLine(point[i - 1], point[i]));
	        }
	        cont.Edge.Add(Edge_type.CreateLine(point[i - 1], point[0]));
	        return cont;
	    }

	    public void InvertRounding()
	    {
	        foreach (var edge in this.Edge)
	        {
	            edge.Invert();
	        }
	        this.Edge.Reverse();
	    }

	    public bool ContainsArc()
	    {
	        foreach (var edge in this.Edge)
	        {
	            if (edge.Type == Edgetype.Arc)
	            {
	                return true;
	            }
	        }
	        return false;
	    }

	    public Point_type_3d GetNormal()
	    {
	        foreach (var edge in this.Edge)
	        {
	            if (edge.Type != Edgetype.Line && !edge.Normal.Equals(null))
	            {
	                return edge.Normal;
	            }
	        }
	        return SimpleRegion.GetNormal(this.Edge);
	    }

	    public BoundingCuboid GetCuboid()
	    {
	        BoundingCuboid cuboid = new BoundingCuboid(true);
	        foreach (var edge in this.Edge)
	        {
	            cuboid.Expand(edge.GetCuboid());
	        }
	        return cuboid;
	    }

		[XmlElement("edge")]
        public List<Edge_type> Edge
        {
            get
            {
                return this._edge;
            }
            set
            {
                this._edge = value;
            }
        }
		
		[XmlIgnore]
        private List<Edge_type> _edge;

		#region Constructors

        public Contour_type()
        {
            this._edge = new List<Edge_type>();
        }

        #endregion
    }
}

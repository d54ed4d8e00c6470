using PribeDex.Interop.StruXml.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data;

[System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(Line_support_type))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(Point_support_type))]
[System.Xml.Serialization.XmlTypeAttribute("support_rigidity_data_type", Namespace="urn:pribedex")]
public class Support_rigidity_data_type {
    public RigidityDataProxy GetRigidityDataProxy(List<Rigidity_datalib_type2> library)
    {
        if (this.Directed != null)
        {
	        Stiff_base_type mov = Directed.Mov;
	        Stiff_base_type rot = Directed.Rot;
	        var group = Directed.Rigidity_group;
            if (mov != null && rot != null)
            {
                return new RigidityDataProxy()
                {
                    Local_x = Point_type_3d.UnitX,
                    Local_y = Point_type_3d.UnitY,

                    Mov_x = (mov * Directed.Direction.X).Neg,
                    Rot_x = (rot * Directed.Direction.X).Neg,

                    Mov_y = (mov * Directed.Direction.Y).Neg,
                    Rot_y = (rot * Directed.Direction.Y).Neg,

                    Mov_z = (mov * Directed.Direction.Z).Neg,
                    Rot_z = (rot * Directed.Direction.Z).Neg,
                };
            }
            else if (group != null)
            {
                return new RigidityDataProxy()
                {
                    Local_x = Point_type_3d.UnitX,
                    Local_y = Point_type_3d.UnitY,

                    Mov_x = (group.Springs[0] * Directed.Direction.X).Neg,
                    Rot_x = (group.Springs[1] * Directed.Direction.X).Neg,

                    Mov_y = (group.Springs[0] * Directed.Direction.Y).Neg,
                    Rot_y = (group.Springs[1] * Directed.Direction.Y).Neg,

                    Mov_z = (group.Springs[0] * Directed.Direction.Z).Neg,
                    Rot_z = (group.Springs[1] * Directed.Direction.Z).Neg,
                };
            }
        }
        else if(this.Group != null)
        {
			var group = this.Group;

			var mov_x = group.Mov_x;
			var mov_y = group.Mov_y;
			var mov_z = group.Mov_z;
			var rot_x = group.Rot_x;
			var rot_y = group.Rot_y;
			var rot_z = group.Rot_z;
			var predefined_rigidity = group.Predefined_rigidity;
			var rigidity = group.Rigidity;
			var rigidity_group = group.Rigidity_group;

			if (mov_x != null && mov_y != null && mov_z != null && rot_x != null && rot_y != null && rot_z != null)
			{
				return new RigidityDataProxy()
				{
					Local_x = Point_type_3d.UnitX,
					Local_y = Point_type_3d.UnitY,

					Mov_x = mov_x.Neg,
					Rot_x = rot_x.Neg,

					Mov_y = mov_y.Neg,
					Rot_y = rot_y.Neg,

					Mov_z = mov_z.Neg,
					Rot_z = rot_z.Neg,
				};
			}
			else if (predefined_rigidity != null)
			{
				var rigidity_item = library.FirstOrDefault(x => x.Guid == predefined_rigidity.Guid);

				if (rigidity_item == null)
				{
					throw new NullReferenceException("Missing predefined rigidity in struxml file.");
				}

				if (rigidity_item.Rigidity != null)
				{
					var item = rigidity_item.Rigidity;

					return new RigidityDataProxy()
					{
						Local_x = Point_type_3d.UnitX,
						Local_y = Point_type_3d.UnitY,

						Mov_x = item.Motions.X_neg,
						Rot_x = item.Rotations.X_neg,

						Mov_y = item.Motions.Y_neg,
						Rot_y = item.Rotations.Y_neg,

						Mov_z = item.Motions.Z_neg,
						Rot_z = item.Rotations.Z_neg,
					};
				}
				else if (rigidity_item.Rigidity_group != null)
				{
					var item = rigidity_item.Rigidity_group;

					return new RigidityDataProxy()
					{
						Local_x = Point_type_3d.UnitX,
						Local_y = Point_type_3d.UnitY,

						Mov_x = item.Springs[0].Kx_neg,
						Rot_x = item.Springs[0].Cx_neg,

						Mov_y = item.Springs[0].Ky_neg,
						Rot_y = item.Springs[0].Cy_neg,

						Mov_z = item.Springs[0].Kz_neg,
						Rot_z = item.Springs[0].Cz_neg,
					};
				}
			}
			else if(rigidity != null)
			{
				return new RigidityDataProxy()
				{
					Local_x = Point_type_3d.UnitX,
					Local_y = Point_type_3d.UnitY,

					Mov_x = rigidity.Motions.X_neg,
					Rot_x = rigidity.Rotations.X_neg,

					Mov_y = rigidity.Motions.Y_neg,
					Rot_y = rigidity.Rotations.Y_neg,

					Mov_z = rigidity.Motions.Z_neg,
					Rot_z = rigidity.Rotations.Z_neg,
				};
			}
			else if(rigidity_group != null)
			{
				return new RigidityDataProxy()
				{
					Local_x = Point_type_3d.UnitX,
					Local_y = Point_type_3d.UnitY,

					Mov_x = rigidity_group.Springs[0].Kx_neg,
					Rot_x = rigidity_group.Springs[0].Cx_neg,

					Mov_y = rigidity_group.Springs[0].Ky_neg,
					Rot_y = rigidity_group.Springs[0].Cy_neg,

					Mov_z = rigidity_group.Springs[0].Kz_neg,
					Rot_z = rigidity_group.Springs[0].Cz_neg,
				};
			}
		}

        throw new NotSupportedException("Rigidity type not supported.");    
    }

	private Support_rigidity_data_typeDirected directedField;

	[System.Xml.Serialization.XmlElementAttribute("directed")]
	public Support_rigidity_data_typeDirected Directed
	{
		get
		{
			return this.directedField;
		}
		set
		{
			this.directedField = value;
		}
	}

	private Support_rigidity_data_typeGroup groupField;

	[System.Xml.Serialization.XmlElementAttribute("group")]
	public Support_rigidity_data_typeGroup Group
	{
		get
		{
			return this.groupField;
		}
		set
		{
			this.groupField = value;
		}
	}
    public class RigidityDataProxy
    {
        public Point_type_3d Local_x;
        public Point_type_3d Local_y;

        public double Mov_x;
        public double Rot_x;
        public double Mov_y;
        public double Rot_y;
        public double Mov_z;
        public double Rot_z;

		public bool CanImportAsGlobal()
		{
            if(Local_x == Point_type_3d.UnitX && Local_y == Point_type_3d.UnitY)
                return true;

            if (Mov_x == Mov_y && Mov_y == Mov_z && Rot_x == Rot_y && Rot_y == Rot_z)
                return true;

            return false;
		}
	}
}

/*
 * Wraps any object in a Freezable dependency property named Data; CreateInstanceCore returns a
 * fresh, empty proxy, which Freezable cloning requires.
 */
using System.Windows;

namespace PribeDex.Interop.StruXml.Revit.Export;

public class BindingProxy : Freezable
{
	public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
	public object Data
	{
		get
		{
			return GetValue(DataProperty);
		}
		set
		{
			SetValue(DataProperty, value);
		}
	}

	protected override Freezable CreateInstanceCore()
	{
		return new BindingProxy();
	}
}

namespace PribeDex.Interop.StruXml.Revit.Import.Interfaces;

/// <summary>
/// Marks a class that classifies support stiffnesses (see RigidityProviderExtensions).
/// </summary>
public interface IRigidityService { }

/// <summary>
/// Marks a class that also converts line support stiffnesses to spring moduli (see RigidityLineProviderExtensions).
/// </summary>
public interface IRigidityLineService : IRigidityService { }

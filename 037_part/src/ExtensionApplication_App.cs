using Autodesk.AutoCAD.Runtime;

/// <summary>
/// AutoCAD calls Initialize on load and Terminate on unload; both do nothing.
/// </summary>
public class ExtensionApplication_App : Autodesk.AutoCAD.Runtime.IExtensionApplication
{
	// Called when your application is loaded
	//
	public virtual void Initialize()
	{
	}

	// Called when your application is unloaded
	//
	public virtual void Terminate()
	{
	}
}

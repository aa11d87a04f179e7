/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace Analist.SlamImport;

internal class SlamProcessDlg
{
	public SlamProcessDlg()
	{
	}
}

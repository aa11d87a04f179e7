/*
 * Declares AnUpdateMng with one public DoWork method that takes no arguments.
 */
using Norrimex.LanguageRes;

namespace Norrimex
{
	public class AnUpdateMng
	{
		public void DoWork()
		{
		}
	}
}

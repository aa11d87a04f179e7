/*
 * A plain holder for a named text attribute placed at a 3D point with a text height. The one
 * constructor sets all four values, and the properties read and write their fields without checks.
 */
using AnJobs;


namespace Norrimex
{
	public class AnAttribute
	{
		private string m_csName;
		public string Name
		{
			get { return m_csName; }
			set { m_csName = value; }
		}

		private string m_csText;
		public string Text
		{
			get { return m_csText; }
			set { m_csText = value; }
		}

		private AnPoint3d m_cPosition;
		public AnPoint3d Position
		{
			get { return m_cPosition; }
			set { m_cPosition = value; }
		}

		/// <summary>
		/// The only constructor always overwrites this default of 1 with its own argument.
		/// </summary>
		private double m_dHeightText = 1;
		public double HeightText
		{
			get { return m_dHeightText; }
			set { m_dHeightText = value; }
		}

		public AnAttribute(AnPoint3d cPosition, string csName, string csText, double dHeightText)
		{
			m_cPosition = cPosition;
			m_csName = csName;
			m_csText = csText;
			m_dHeightText = dHeightText;
		}
	}
}

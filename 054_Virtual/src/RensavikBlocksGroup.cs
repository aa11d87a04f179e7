/*
 * Holds the settings of one group of blocks as public fields: its name, its layer, the block
 * source, a polyline id, a block count and placement values, with defaults for distance, scale and
 * offset.
 */
using System;
using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

namespace Virtual
{
	public class RensavikBlocksGroup
	{
		public String Name;
		public String LayerName;
		public ObjectId LayerId;

		public String BlockName;
		public String BlockPath;

		public ObjectId PolyId;

		public int NumberBlocks;

		public double Rotation3DY;
		public double Rotation3DX;
		public double Rotation;
		public double Distance = 2.5;
		public double Scale = 1;
		public double Offset = -9999;
	}
}

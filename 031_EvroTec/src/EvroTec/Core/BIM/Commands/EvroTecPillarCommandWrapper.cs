using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace EvroTec.Core.BIM.Commands {
	/// <summary>
	/// Informazioni su un blocco pilastro (dinamico/anonimo, polilinea del vuoto)
	/// </summary>
	public sealed class PillarBlockInfo {
		public string BlockName { get; set; } = "";
		public double VoidWidth { get; set; }
		public double VoidDepth { get; set; }
		public bool HasVoidPolyline { get; set; }
		public int InstanceCount { get; set; }
		public bool IsDynamic { get; set; }
		public List<string> DynamicParams { get; } = [];
	}

	/// <summary>
	/// Parametri di inserimento del pilastro.
	/// </summary>
	public sealed record PillarInsertParams {
		public string BlockName { get; init; } = "";
		public double BaseOffset { get; init; }
		public double TopOffset { get; init; }
		public string MaterialName { get; init; } = "";
		/// <summary>Angolo di rotazione, in gradi.</summary>
		public double RotationDeg { get; init; }

		public static PillarInsertParams FromCurrentStyle() => new() {
			BlockName = null,
			BaseOffset = PillarCurrentStyle.BaseOffset,
			TopOffset = PillarCurrentStyle.TopOffset,
			MaterialName = PillarCurrentStyle.MaterialName,
			RotationDeg = 0.0
		};

		/// <summary>
		/// Rotation and block name are not written back; only offsets and material persist in the
		/// style.
		/// </summary>
		internal void ApplyToCurrentStyle() {
			PillarCurrentStyle.BaseOffset = BaseOffset;
			PillarCurrentStyle.TopOffset = TopOffset;
			PillarCurrentStyle.MaterialName = MaterialName;
		}
	}

	/// <summary>
	/// Jig che segue il cursore tenendo il BlockReference agganciato,
	/// con preview dell'angolo durante la fase di rotazione.
	/// </summary>
	internal sealed class PillarInsertJig : DrawJig {
		private enum Phase { Position, Rotation }

		private Phase _phase = Phase.Position;
		private double _rotationRad;        // angolo calcolato in rad
		private readonly BlockReference _blockRef;
		private readonly Line _feedbackLine; // feedback dalla base al cursore

		private const double TOLL = 0.0001;

		// Risultati consultabili dal chiamante dopo che Drag ritorna:
		public Point3d InsertionPoint => _insertPoint;
		/// <summary>Angolo di rotazione finale in radianti (0 = asse X positivo, CCW).</summary>
		public double FinalRotationRad => _rotationRad;

		private Point3d _insertPoint = Point3d.Origin;
		private Point3d _cursorPoint = Point3d.Origin;

		
		/// <summary>
		/// The reference and line are preview objects owned by the jig; Cleanup must be called to
		/// dispose them.
		/// </summary>
		public PillarInsertJig(ObjectId blockDefId, string layer) {
			_blockRef = new BlockReference(Point3d.Origin, blockDefId) { Layer = layer };
			_feedbackLine = new Line(Point3d.Origin, Point3d.Origin) { ColorIndex = 4, LineWeight = LineWeight.LineWeight025 };
		}

		protected override SamplerStatus Sampler(JigPrompts prompts) {
			switch (_phase) {
				case Phase.Position: {
						var opts = new JigPromptPointOptions("Punto di inserimento pilastro: ") {
							UserInputControls = UserInputControls.Accept3dCoordinates
										| UserInputControls.NoZeroResponseAccepted
						};
						var res = prompts.AcquirePoint(opts);
						if (res.Status == PromptStatus.Cancel || res.Status == PromptStatus.Error)
							return SamplerStatus.Cancel;
						// Positions within 0.0001 of the last one report NoChange so the preview
						// is not redrawn on jitter.
						if (res.Value.IsEqualTo(_insertPoint, new Tolerance(TOLL, TOLL)))
							return SamplerStatus.NoChange;

						_insertPoint = res.Value;
						// The cursor starts on the base point, so the rotation phase draws no line
						// until the cursor moves away.
						_cursorPoint = res.Value;
						return SamplerStatus.OK;
					}

				case Phase.Rotation: {
					var opts = new JigPromptPointOptions(
							"Orientamento pilastro (clicca o premi Invio): ") {
							UserInputControls =
							  UserInputControls.Accept3dCoordinates
							| UserInputControls.GovernedByUCSDetect,
							BasePoint = _insertPoint,
							UseBasePoint = true
						};
						var res = prompts.AcquirePoint(opts);
						if (res.Status == PromptStatus.Cancel || res.Status == PromptStatus.Error)
							return SamplerStatus.Cancel;

						// Cursore sul punto base: nessuna variazione
						Vector3d vec = res.Value - _insertPoint;
						// A pick on the base point gives no direction, so the previous angle is
						// kept rather than letting Atan2 return 0.
						if (vec.Length < TOLL)
							return SamplerStatus.NoChange;

						// Atan2 gives radians in (-π, π], counter-clockwise from +X; a point
						// straight below the base gives -π/2, shown as "-90.0°".
						double angle = global::System.Math.Atan2(vec.Y, vec.X);

						// Variazione trascurabile: aggiorna solo la posizione del cursore
						if (global::System.Math.Abs(angle - _rotationRad) < 0.0005) {
							_cursorPoint = res.Value;
							return SamplerStatus.NoChange;
					}

					_rotationRad = angle;
					_cursorPoint = res.Value;
					return SamplerStatus.OK;
					}

				default:
					return SamplerStatus.NoChange;
			}
		}


		protected override bool WorldDraw(WorldDraw draw) {
			WorldGeometry geo = draw.Geometry;
			if (geo is null) return false;

			try {
				// 1. Il pilastro in tempo reale con la rotazione corrente
				_blockRef.Position = new Point3d(_insertPoint.X, _insertPoint.Y, 0);
				_blockRef.Rotation = _rotationRad;
				geo.Draw(_blockRef);

				// 2. Feedback lineare durante la fase di rotazione, con l'angolo disegnato lungo la linea
				if (_phase == Phase.Rotation) {
					Point3d base2d = new(_insertPoint.X, _insertPoint.Y, 0);
					Point3d cursor2d = new(_cursorPoint.X, _cursorPoint.Y, 0);

					// With base and cursor coincident the direction would be undefined, so neither
					// line nor text is drawn.
					if (!base2d.IsEqualTo(cursor2d, new Tolerance(TOLL, TOLL))) {
						_feedbackLine.StartPoint = base2d;
						_feedbackLine.EndPoint = cursor2d;
						geo.Draw(_feedbackLine);

						// Testo dell'angolo spostato perpendicolarmente alla linea, accanto al cursore
						double angleDeg = _rotationRad * 180.0 / global::System.Math.PI;
						string angleText = $"{angleDeg:F1}°";

						Vector3d lineDir = (cursor2d - base2d).GetNormal();
						// Left-hand perpendicular of the line direction, so the text sits on the
						// counter-clockwise side.
						Vector3d normal = new(-lineDir.Y, lineDir.X, 0);
						// Offset and height scale with line length, floored at 0.05 and 0.03: a
						// 10-unit line gives offset 0.8 and height 0.5.
						double offset = (cursor2d - base2d).Length * 0.08;
						offset = global::System.Math.Max(offset, 0.05);
						Point3d textPos = cursor2d + normal * offset;

						double textH = global::System.Math.Max((cursor2d - base2d).Length * 0.05, 0.03);

						geo.Text(textPos, Vector3d.ZAxis, lineDir, textH, 1.0, 0.0, angleText);
					}
				}

				return true;
			} catch {
				return false;
			}
		}

		/// <summary>Passa alla fase di rotazione dopo il click di posizionamento.</summary>
		public void AdvanceToRotation() => _phase = Phase.Rotation;

		public void Cleanup() {
			_blockRef?.Dispose();
			_feedbackLine?.Dispose();
		}
	}
}

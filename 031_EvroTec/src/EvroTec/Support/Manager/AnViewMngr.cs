/*
 * Switches the active tiled viewport between a plan (2D) view looking down the Z axis and a 3D
 * view, and remembers the last camera of each kind so that switching back restores it. Each public
 * method locks the active document, writes the tiled viewport state into the database, and reads
 * the active ViewportTableRecord in a transaction. The methods that change the view write the
 * edited record back to the screen before commit. A viewport counts as 2D when its view direction
 * is parallel to Z. After a change, the 3D level is frozen for 2D or thawed for 3D. Secondary
 * levels are restored and shown for 3D, or synced to the current layer and isolated for 2D.
 */
#region Using directives

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Model;
using System;
using System.Threading;

#endregion
namespace EvroTec.Support.Manager;
internal class AnViewMngr {
    #region === ENUM ===
    public enum ViewType { typ2D, typ3D }
    #endregion
	#region PRIVATE FIELD
	private CancellationTokenSource? _debounceTokenSource;
	/// <summary>
	/// Each tuple holds a flag for whether a real view has been captured, plus an in-memory record
	/// that belongs to no database. Until the flag is set, only the direction set by the
	/// constructor and the record's default target are used.
	/// </summary>
	private (bool, ViewportTableRecord) _3DViewportTableRecord = (false, new ());
	private (bool, ViewportTableRecord) _2DViewportTableRecord = (false, new ());
	#endregion
	#region CTOR

	public AnViewMngr(ViewType initTypeView) {
		// The default 3D direction (1,-1,1) is normalized to about (0.577,-0.577,0.577). Neither
		// slot is marked as captured here.
		_3DViewportTableRecord.Item2.ViewDirection = new Vector3d( 1, -1, 1 ).GetNormal();
		_2DViewportTableRecord.Item2.ViewDirection = Vector3d.ZAxis;
		// SetLastViewSaved uses this value to pick which stored view to restore.
		_LastViewSaved = initTypeView ;
	}
	public AnViewMngr(ViewType initTypeView, Vector3d initViewDirection ) {
		_3DViewportTableRecord.Item2.ViewDirection = initViewDirection.GetNormal();
		_2DViewportTableRecord.Item2.ViewDirection = Vector3d.ZAxis;
		_LastViewSaved = initTypeView;
	}
	#endregion
	#region PROPERTIES
	bool _Is3DViewDefined => _3DViewportTableRecord.Item1;
	public ViewportTableRecord _3DView {
		get => _3DViewportTableRecord.Item2;
		private set {
				// The setter copies value into the held record through CopyFrom instead of storing
				// the passed record.
				_3DViewportTableRecord.Item2.CopyFrom( value );
				_3DViewportTableRecord.Item1 = true;
		}
	}
	bool _Is2DViewDefined => _2DViewportTableRecord.Item1;
	public ViewportTableRecord _2DView {
		get => _2DViewportTableRecord.Item2;
		private set {
			_2DViewportTableRecord.Item2.CopyFrom(value);
			_2DViewportTableRecord.Item1 = true;
		}
	}
	ViewType _LastViewSaved { get; set; }
	bool _IsActiveMonitor { get; set; }
	#endregion

	#region PUBLIC METHODS

	/// <summary>
	/// Toggles the active viewport to the other kind and returns (success, resulting kind). On
	/// failure the returned kind is the unchanged _LastViewSaved.
	/// </summary>
	public virtual (bool, ViewType) Switch2D3D() {
		(bool, ViewType) Answer = (true, _LastViewSaved);
		#region retrieving mdi active document
		Document? doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		if(doc is null) {
			Answer = (false, _LastViewSaved);
			return Answer;
		}

		#endregion
		using (doc.LockDocument()) {
			Database db = doc.Database;
			Editor ed = doc.Editor;
			#region updating tiledviewport (if needed)
			// Writes the on-screen tiled viewport state into the database, so the record read
			// below matches what the user sees.
			ed.UpdateTiledViewportsInDatabase();
			#endregion
			using (Transaction tr = db.TransactionManager.StartTransaction()) {
				try {
					ViewportTableRecord rensavik = (ViewportTableRecord)tr.GetObject(ed.ActiveViewportId, OpenMode.ForWrite);
					if( rensavik.ViewDirection.IsParallelTo( Vector3d.ZAxis, Tolerance.Global ) ) {
						// The current plan view has to be captured before rensavik is overwritten.
						// Otherwise it is lost.
						_2DView = rensavik;
						if( _Is3DViewDefined ) {
							rensavik.CopyFrom( _3DView );
						}
						else {
							// When no 3D view has been captured yet, only the constructor's
							// direction and the default target are applied, and the other camera
							// settings stay as they were.
							rensavik.ViewDirection = _3DView.ViewDirection;
							rensavik.Target = _3DView.Target;
						}
						Answer.Item2 = ViewType.typ3D;
					}
					else {
						_3DView = rensavik;
						if( _Is2DViewDefined ) {
							rensavik.CopyFrom( _2DView );
							// ViewDirection is set to Z after CopyFrom so the result is exactly a
							// plan view.
							rensavik.ViewDirection = Vector3d.ZAxis;
						}
						else {
							rensavik.ViewDirection = Vector3d.ZAxis;
							rensavik.Target = _2DView.Target;
						}
						Answer.Item2 = ViewType.typ2D;
					}

					#region updating tiledviewport (if needed)
					// Pushes the edited record back to the screen. This must happen before Commit
					// while rensavik is still open for write.
					ed.UpdateTiledViewportsFromDatabase();
					#endregion
					tr.Commit();
				}
				catch(System.Exception ) {
					// Any exception aborts the viewport edits and reports failure. A slot captured
					// before the exception keeps its new content.
					tr.Abort();
					Answer.Item1 = false;
				}
				if( Answer.Item1 ) {		//switched
					_LastViewSaved = Answer.Item2;
					// Passes true when the result is 2D, which freezes the 3D level, and false
					// when the result is 3D.
					AnLevelMngr.SetOrUnsetFrozen3DLevel( _LastViewSaved != ViewType.typ3D );
				}
				else {		//view unchanged
					Answer.Item2 = _LastViewSaved;
				}

			}
		}
		// 3D → ripristina il livello secondario attivo e mostra tutti gli elementi.
		// 2D → riallinea il livello secondario al layer corrente e lo isola.
		try {
			// This block also runs after a failed switch, using Answer.Item2, which is then
			// _LastViewSaved. Exceptions here are swallowed and do not change the return value.
			if( Answer.Item2 == ViewType.typ3D ) {
				using( doc.LockDocument() )
					SecondaryLevelManager.RestoreActive( doc.Database );
				using( doc.LockDocument() )
					SecondaryLevelManager.ShowAll( doc.Database );
			}
			else if( Answer.Item2 == ViewType.typ2D ) {
				using (doc.LockDocument())
					SecondaryLevelManager.SyncToCurrentLayer( doc.Database, AnLevelMngr.CurrentLayer() );
				// IsolateLevel is called outside the document lock.
				AnSecondaryLevelMngr.IsolateLevel( AnLevelMngr.CurrentLayer() );
			}
		}
		catch( System.Exception) {
		}
		return Answer;
	}
	/// <summary>
	/// Reapplies the stored view of the kind held in _LastViewSaved to the active viewport without
	/// changing _LastViewSaved, so the returned kind always equals it.
	/// </summary>
	public virtual (bool, ViewType) SetLastViewSaved() {
		(bool, ViewType) Answer = (true, _LastViewSaved);
		#region retrieving mdi active document
		Document? doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		if( doc is null ) {
			Answer.Item1 = false;
			return Answer;
		}

		#endregion
		using (doc.LockDocument()) {
			Database db = doc.Database;
			Editor ed = doc.Editor;
			#region updating tiledviewport (if needed)
			ed.UpdateTiledViewportsInDatabase();
			#endregion
			using (Transaction tr = db.TransactionManager.StartTransaction()) {
				try {
					ViewportTableRecord rensavik = (ViewportTableRecord)tr.GetObject(ed.ActiveViewportId, OpenMode.ForWrite);
					switch (_LastViewSaved)
					{
						case ViewType.typ2D:
						if(_Is2DViewDefined)
							rensavik.CopyFrom( _2DView );
						else {
							// When no plan view is stored, a current non-plan viewport is kept as
							// the 3D view before the default plan direction overwrites it.
							if( !rensavik.ViewDirection.IsParallelTo( Vector3d.ZAxis, Tolerance.Global ) )
								_3DView = rensavik;
							rensavik.ViewDirection = _2DView.ViewDirection;
							rensavik.Target = _2DView.Target;
						}
						break;
						case ViewType.typ3D:
						if(_Is3DViewDefined)
							rensavik.CopyFrom( _3DView );
						else {
							// When no 3D view is stored, the current viewport is kept as the 2D
							// view before the default 3D direction overwrites it.
							_2DView = rensavik;
							rensavik.ViewDirection = _3DView.ViewDirection;
							rensavik.Target = _3DView.Target;
						}
						break;
						default:break;}

				#region updating tiledviewport (if needed)
				ed.UpdateTiledViewportsFromDatabase();
					#endregion
					tr.Commit();
				}
				catch(System.Exception ) { 
					tr.Abort();
					Answer.Item1 = false;
				}
			}
		}
		if( Answer.Item1 ) {
			// Passes true for 2D, which freezes the 3D level, the same mapping as in Switch2D3D.
			AnLevelMngr.SetOrUnsetFrozen3DLevel( _LastViewSaved == ViewType.typ2D );
		}

		// same view-specific reconcile as Switch2D3D.
		try {
			// Because Answer.Item2 always equals _LastViewSaved here, this block also runs when
			// the viewport update failed.
			if( Answer.Item2 == ViewType.typ3D ) {
				using( doc.LockDocument() ) {
					SecondaryLevelManager.RestoreActive( doc.Database );
					SecondaryLevelManager.ShowAll( doc.Database );
				}
			}
			else if( Answer.Item2 == ViewType.typ2D ) {
				using (doc.LockDocument())
					SecondaryLevelManager.SyncToCurrentLayer( doc.Database, AnLevelMngr.CurrentLayer() );
				AnSecondaryLevelMngr.IsolateLevel( AnLevelMngr.CurrentLayer() );
			}
		}
		catch( System.Exception) {
		}
		return Answer;
	}
	/// <summary>
	/// Imposta il tipo di vista richiesto se la viewport attiva non vi si trova già.
	/// - forceSwitch → applica la vista anche se la viewport è già in quel tipo
	/// </summary>
	public virtual void SwitchOn( ViewType viewType, bool forceSwitch = false ) {
		// Stays true only when a branch committed. An exception, or a viewport already of the
		// requested kind without forceSwitch, sets it to false so no level changes follow.
		bool switched = true;
		#region retrieving mdi active document
		Document? doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		if (doc is null) {
			return;
		}

			#endregion
		using (doc.LockDocument()) {
			Database db = doc.Database;
			Editor ed = doc.Editor;

			#region updating tiledviewport (if needed)
			ed.UpdateTiledViewportsInDatabase();
			#endregion
			using (Transaction tr = db.TransactionManager.StartTransaction()) {
				try {
					ViewportTableRecord rensavik = (ViewportTableRecord)tr.GetObject(ed.ActiveViewportId, OpenMode.ForWrite);
					// 3D: switch if current is 2D (or forced)
					if (viewType == ViewType.typ3D && ( rensavik.ViewDirection.IsParallelTo(Vector3d.ZAxis, Tolerance.Global) | forceSwitch)) {
						// Example: typ3D with a plan viewport enters here, as does any viewport
						// when forceSwitch is set. A non-plan viewport without forceSwitch goes to
						// the final else and is aborted.
						if( _Is3DViewDefined )
							rensavik.CopyFrom( _3DView );
						else {		
							_2DView = rensavik;
							rensavik.ViewDirection = _3DView.ViewDirection;
							rensavik.Target = _3DView.Target;
						}
						#region updating tiledviewport (if needed)
						ed.UpdateTiledViewportsFromDatabase();
						#endregion
						tr.Commit();
					}
					// 2D: switch if current is 3D (or forced)
					else if (viewType == ViewType.typ2D && (!rensavik.ViewDirection.IsParallelTo(Vector3d.ZAxis, Tolerance.Global) | forceSwitch) ) {
						if( _Is2DViewDefined )
							rensavik.CopyFrom( _2DView );
						else {
							_3DView = rensavik;
							rensavik.ViewDirection = _2DView.ViewDirection;
							rensavik.Target = _2DView.Target;
						}
						#region updating tiledviewport (if needed)
						ed.UpdateTiledViewportsFromDatabase();
						#endregion
						tr.Commit();
					}
					else {
						// Nothing needs to change, so the transaction is aborted rather than
						// committed.
						tr.Abort();
						switched = false;
					}
				}
				catch (System.Exception ) { 
					tr.Abort();
					switched = false;
				}
				if( switched ) {		
					AnLevelMngr.SetOrUnsetFrozen3DLevel( viewType != ViewType.typ3D );
				}
			}
		}

		// same view-specific reconcile as Switch2D3D / SetLastViewSaved.
		try {
			if( switched && viewType == ViewType.typ3D ) {
				using( doc.LockDocument() ) {
					SecondaryLevelManager.RestoreActive( doc.Database );
					SecondaryLevelManager.ShowAll( doc.Database );
				}
			}
			else if( switched && viewType == ViewType.typ2D ) {
				using (doc.LockDocument())
					SecondaryLevelManager.SyncToCurrentLayer( doc.Database, AnLevelMngr.CurrentLayer() );
				AnSecondaryLevelMngr.IsolateLevel( AnLevelMngr.CurrentLayer() );
			}
		}
		catch( System.Exception) {
		}
	}
	/// <summary>
	/// Captures the active viewport into the 2D or 3D slot according to its direction and records
	/// that kind as _LastViewSaved. It does not change the viewport or any level.
	/// </summary>
	public virtual void SaveView() {
		#region retrieving mdi active document
		Document? doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		if( doc is null ) {
			return ;
		}

		#endregion
		using (doc.LockDocument()) {
			Database db = doc.Database;
			Editor ed = doc.Editor;
			#region updating tiledviewport (if needed)
			ed.UpdateTiledViewportsInDatabase();
			#endregion
			using (Transaction tr = db.TransactionManager.StartTransaction()) {
				try {
					// Opened for read because the record is only copied from.
					ViewportTableRecord rensavik = (ViewportTableRecord)tr.GetObject(ed.ActiveViewportId, OpenMode.ForRead);
					if( rensavik.ViewDirection.IsParallelTo( Vector3d.ZAxis, Tolerance.Global ) ) {
						_2DView = rensavik;
						_LastViewSaved = ViewType.typ2D;
					}
					else {
						_3DView = rensavik;
						_LastViewSaved = ViewType.typ3D;
					}

					#region updating tiledviewport (if needed)
					ed.UpdateTiledViewportsFromDatabase();
					#endregion
					tr.Commit();
				}
				catch (System.Exception ) { 
					// Failures are swallowed, so callers get no signal that nothing was captured.
					tr.Abort();
				}
			}
		}
	}
	#endregion
}

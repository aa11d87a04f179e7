using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using log4net;
using EvroTec.ProDoc.Domain;
using EvroTec.ProDoc.Session;
using EvroTec.ProDoc.Storage;
using EvroTec.Support.Manager;

namespace EvroTec.UI.Panels
{
    /// <summary>
    /// Outcome of a capture from the clipboard (<see cref="CaptureBurstRunner.CaptureFromClipboard"/>).
    /// </summary>
    public sealed record CaptureBurstResult(int AddedCount, CaptureBurstEnd End, string ErrorMessage = null);

    /// <summary>Result of a single capture: its path and its context, or an empty result if the capture doesn't occur.</summary>
    public sealed record CaptureAreaResult(string Path, Size ContentSize, CaptureContext Context)
    {
        /// <summary>
        /// Shared empty result: a null Path means no image; callers test Path, not reference
        /// equality with this instance.
        /// </summary>
        public static CaptureAreaResult None { get; } = new CaptureAreaResult(null, Size.Empty, null);
    }

    /// <summary>
    /// Capture "as a session": you specify the area and the preview appears, then the area again,
    /// up to an explicit stop (an empty point, or Esc).
    ///
    /// The runner holds the "one capture at a time" state: it lives only here.
    /// </summary>
    public sealed class CaptureBurstRunner
    {
        /// <summary>Below this size in pixels on the short side, a warning is shown (it may be a wrong selection).</summary>
        public const int MinContentShortSide = 600;
        /// <summary>
        /// Declared but not read by any shown method; the single capture bounds itself with a
        /// literal 20 instead.
        /// </summary>
        private const int MaxIterations = 500;

        private static readonly ILog Log = LogManager.GetLogger(typeof(CaptureBurstRunner));

        /// <summary>
        /// Built with no snapshot argument, so it relies on SetAreaSnapshot having been called
        /// before the first capture.
        /// </summary>
        public static CaptureBurstRunner Default { get; } = new CaptureBurstRunner(ProDocSessionManager.Instance, IntentManager.Instance);

        private readonly ProDocSessionManager _manager;
        private readonly IIntentCatalog _catalog;
        private readonly IAreaSnapshot _snapshot;

        /// <summary>
        /// Static, so one registration serves every runner instance that wasn't given its own
        /// snapshot.
        /// </summary>
        private static IAreaSnapshot _registeredSnapshot;
        /// <summary>
        /// Static and unsynchronised: the lock is shared by all instances and assumes every capture
        /// runs on the single command thread.
        /// </summary>
        private static bool _running;

        public CaptureBurstRunner(ProDocSessionManager manager, IIntentCatalog catalog, IAreaSnapshot snapshot = null)
        {
            _manager = manager ?? throw new ArgumentNullException(nameof(manager));
            _catalog = catalog ?? throw new ArgumentNullException(nameof(catalog));
            _snapshot = snapshot;
        }

        /// <summary>Injects the <see cref="IAreaSnapshot"/> implementation used when none is passed to the constructor.</summary>
        public static void SetAreaSnapshot(IAreaSnapshot snapshot)
        {
            _registeredSnapshot = snapshot ?? throw new ArgumentNullException(nameof(snapshot));
        }

        /// <summary>
        /// Resolved on every use, not at construction, so a snapshot registered after this runner
        /// was built is still picked up.
        /// </summary>
        private IAreaSnapshot Snapshot => _snapshot
            ?? _registeredSnapshot
            ?? throw new InvalidOperationException("No area snapshot registered: call CaptureBurstRunner.SetAreaSnapshot at startup.");

        /// <summary>True while a capture holds the "one capture at a time" lock.</summary>
        public static bool IsRunning => _running;

        /// <summary>
        /// Checks capability and occupies the "one capture at a time" lock. Returns false when another
        /// capture is running (it already reported it) or when the target can't accept a session.
        /// The lock is freed by <see cref="EndCapture"/>.
        /// </summary>
        public bool TryBeginCapture(Document doc, Guid? targetSessionId)
        {
            if (doc is null) throw new ArgumentNullException(nameof(doc));

            // Busy is reported here, so callers seeing false must not report it again.
            if (_running)
            {
                Write(doc, Text("Capture_Busy", "A capture is already running."));
                return false;
            }

            try
            {
                // A null target means "the drawing's draft", which is only allowed while the
                // drawing can still take one.
                if (targetSessionId is null && !_manager.CanCreateDraft(doc))
                {
                    Write(doc, Text("Panel_SingleSessionExists",
                        "This drawing already has a ProDOC session: a second one cannot be created."));
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error("ProDOC capture burst: the target session could not be checked.", ex);
                Write(doc, Format("Capture_FailedFormat", "Capture interrupted by an error: {0}", ex.Message));
                return false;
            }

            // Set only after every check passes; from here on the caller owns the lock and must
            // call EndCapture, even on failure.
            _running = true;
            return true;
        }

        /// <summary>
        /// Captures the selected area and, unless the preview is cancelled, adds the image to the
        /// session: counts the added image in <paramref name="added"/> and returns how the round ended.
        /// </summary>
        public CaptureBurstEnd CaptureSelectedArea(Document doc, Guid? targetSessionId, Point3d corner1, Point3d corner2, ref int added)
        {
            if (doc is null) throw new ArgumentNullException(nameof(doc));

            try
            {
                // Errors are turned into Failed here, so one bad round doesn't throw out of the
                // caller's loop and the caller can still reach EndCapture.
                return CaptureSelectedAreaCore(doc, targetSessionId, corner1, corner2, ref added);
            }
            catch (Exception ex)
            {
                Log.Error($"ProDOC capture burst failed after {added} image(s).", ex);
                Write(doc, Format("Capture_FailedFormat", "Capture interrupted by an error: {0}", ex.Message));
                return CaptureBurstEnd.Failed;
            }
        }

        /// <summary>Ends the capture: closing summary and free of the running lock.</summary>
        public void EndCapture(Document doc, int added)
        {
            try
            {
                // Write swallows its own errors, but the finally still guarantees the lock is
                // freed even if formatting the text throws.
                Write(doc, Format("Capture_EndedFormat", "Capture ended: {0} image(s) added.", added));
            }
            finally
            {
                _running = false;
            }
        }

        /// <summary>
        /// Captures the image in the clipboard: one prompt only (the intent), no view snapshot.
        /// The runner owns the temporary file: it's deleted here when the image isn't added.
        /// </summary>
        public CaptureBurstResult CaptureFromClipboard(Document doc, Guid? targetSessionId = default)
        {
            if (doc is null) throw new ArgumentNullException(nameof(doc));

            // Same busy and capability checks as TryBeginCapture, repeated because this path takes
            // and frees the lock itself in one call.
            if (_running)
            {
                Write(doc, Text("Capture_Busy", "A capture is already running."));
                return new CaptureBurstResult(0, CaptureBurstEnd.Busy);
            }

            try
            {
                if (targetSessionId is null && !_manager.CanCreateDraft(doc))
                {
                    string reason = Text("Panel_SingleSessionExists",
                        "This drawing already has a ProDOC session: a second one cannot be created.");
                    Write(doc, reason);
                    return new CaptureBurstResult(0, CaptureBurstEnd.Failed, reason);
                }
            }
            catch (Exception ex)
            {
                Log.Error("ProDOC clipboard capture: the target session could not be checked.", ex);
                Write(doc, Format("Capture_FailedFormat", "Capture interrupted by an error: {0}", ex.Message));
                return new CaptureBurstResult(0, CaptureBurstEnd.Failed, ex.Message);
            }

            _running = true;
            int added = 0;
            try
            {
                // A clipboard capture is a single round, so added is at most 1 here.
                CaptureBurstEnd end = CaptureFromClipboardCore(doc, targetSessionId, ref added);
                Write(doc, Format("Capture_EndedFormat", "Capture ended: {0} image(s) added.", added));
                return new CaptureBurstResult(added, end);
            }
            catch (Exception ex)
            {
                Log.Error($"ProDOC clipboard capture failed after {added} image(s).", ex);
                Write(doc, Format("Capture_FailedFormat", "Capture interrupted by an error: {0}", ex.Message));
                return new CaptureBurstResult(added, CaptureBurstEnd.Failed, ex.Message);
            }
            finally
            {
                // Freed in finally so that neither a failure nor a cancelled preview can leave the
                // lock held.
                _running = false;
            }
        }

        /// <summary>
        /// Single capture: select area → snapshot, with a failed snapshot looping back onto the area
        /// selection (up to 20 tries). Holds the running lock while it runs.
        /// </summary>
        public CaptureAreaResult CaptureArea(Document doc)
        {
            if (doc is null) throw new ArgumentNullException(nameof(doc));

            if (_running)
            {
                Write(doc, Text("Capture_Busy", "A capture is already running."));
                return CaptureAreaResult.None;
            }

            _running = true;
            try
            {
                string firstPrompt = Text("Capture_ReplaceFirstCorner",
                    "Specify the first corner of the area for the new image [Esc = back to editing]: ");

                // Only failed snapshots use up tries; an Esc from SelectArea returns None at once.
                // After 20 failures the call ends with None.
                for (int shot = 0; shot < 20; shot++)
                {
                    if (!SelectArea(doc.Editor, out Point3d corner1, out Point3d corner2, firstPrompt))
                        return CaptureAreaResult.None;

                    string path = TakeSnapshot(doc, corner1, corner2, out Size contentSize);
                    if (path is null) continue; // the message is already shown: back to selection

                    // The context is read after the snapshot, so it reflects the view as it was
                    // when the image was taken.
                    return new CaptureAreaResult(path, contentSize, BuildContext(doc));
                }

                return CaptureAreaResult.None;
            }
            catch (Exception ex)
            {
                Log.Error("ProDOC single capture failed.", ex);
                Write(doc, Format("Capture_FailedFormat", "Capture interrupted by an error: {0}", ex.Message));
                return CaptureAreaResult.None;
            }
            finally
            {
                _running = false;
            }
        }

        /// <summary>Returns the low-resolution-image warning, or null if it's fine (or the size hasn't been measured).</summary>
        public static string LowResolutionWarning(Size contentSize)
        {
            int shortSide = Math.Min(contentSize.Width, contentSize.Height);
            // An empty size means "not measured", so no warning is given. Example: 800×450 has a
            // short side of 450, below 600, so it warns.
            if (contentSize.IsEmpty || shortSide >= MinContentShortSide) return null;

            return Format("Capture_LowResolutionFormat",
                "Low resolution: the captured content is {0}×{1} px. Zoom in on the area for a more detailed result.",
                contentSize.Width, contentSize.Height);
        }

        private CaptureBurstEnd CaptureSelectedAreaCore(Document doc, Guid? targetSessionId, Point3d corner1, Point3d corner2, ref int added)
        {
            string path = TakeSnapshot(doc, corner1, corner2, out Size contentSize);
            // A failed snapshot has already been reported and its file deleted; the caller is
            // asked to select the area again.
            if (path is null) return CaptureBurstEnd.RetrySelection;

            // The runner owns the temporary file and disposes of it in every case that doesn't end with
            // the image added to the session.
            bool finished = true;
            try
            {
                CaptureContext context = BuildContext(doc);

                CaptureResult shot = ShowPreview(path, contentSize);
                if (shot.Decision != CaptureDecision.Continue)
                    return CaptureBurstEnd.Cancelled;

                SessionItem item = AddToSession(doc, targetSessionId, path, shot.Intent, context);
                // Cleared only after AddItem has returned; if it throws, the file is still deleted
                // in finally.
                finished = false; // it's the session that owns the file now

                added++;
                string sessionName = (targetSessionId.HasValue
                    ? _manager.GetSession(targetSessionId.Value)
                    : _manager.GetDraft(doc))?.Name;

                Write(doc, Format("Capture_AddedFormat", "Image added to \"{0}\" ({1} in this capture).", sessionName ?? "", added));
                Log.Info($"ProDOC capture: item {item.Id} added ({item.Intent.Length} characters of intent).");
                return CaptureBurstEnd.Completed;
            }
            finally
            {
                if (finished) TempImageHelper.TryDelete(path);
            }
        }

        private CaptureBurstEnd CaptureFromClipboardCore(Document doc, Guid? targetSessionId, ref int added)
        {
            // Disposed on return; the PNG written from it below is a separate file that outlives
            // it.
            using var clipboardImage = Clipboard.GetImage();
            if (clipboardImage is null)
            {
                Write(doc, Text("Capture_ClipboardEmpty", "No image found in the clipboard."));
                // An empty clipboard ends the round as Failed, not Cancelled, and no file is
                // created.
                return CaptureBurstEnd.Failed;
            }

            // The dialog shows the image by its path: an image copied into the clipboard is not on
            // disk at all, so it is saved to a file of our own.
            Size contentSize = clipboardImage.Size;
            string path = TempImageHelper.NewPath();
            bool finished = true;
            try
            {
                // Inside the try, so a failed save still removes whatever partial file was left at
                // the path.
                clipboardImage.Save(path, ImageFormat.Png);

                // Nothing is selected: the context is the current view.
                CaptureContext context = BuildContext(doc);

                CaptureResult shot = ShowPreview(path, contentSize);
                if (shot.Decision != CaptureDecision.Continue)
                    return CaptureBurstEnd.Cancelled;

                SessionItem item = AddToSession(doc, targetSessionId, path, shot.Intent, context);
                finished = false; // it's the session that owns the file now

                added++;
                string sessionName = (targetSessionId.HasValue
                    ? _manager.GetSession(targetSessionId.Value)
                    : _manager.GetDraft(doc))?.Name;

                Write(doc, Format("Capture_AddedFormat", "Image added to \"{0}\" ({1} in this capture).", sessionName ?? "", added));
                Log.Info($"ProDOC clipboard capture: item {item.Id} added ({item.Intent.Length} characters of intent).");
                return CaptureBurstEnd.Completed;
            }
            finally
            {
                if (finished) TempImageHelper.TryDelete(path);
            }
        }

        /// <summary>
        /// Selects the two corners of the area with points in the drawing (the standard way).
        /// Esc between the two steps goes back to the first selection, not a capture that ends.
        /// </summary>
        public static bool SelectArea(Editor ed, out Point3d corner1, out Point3d corner2, string firstPrompt = null)
        {
            // The out values must be assigned before any early return; Origin is meaningless when
            // false is returned.
            corner1 = corner2 = Point3d.Origin;

            while (true)
            {
                // Focus is set again on every pass, including after an Esc on the second corner.
                FocusDrawing();

                var first = new PromptPointOptions("\n" + (firstPrompt
                    ?? Text("Capture_FirstCorner", "Specify the first corner of the area to capture [Esc = end]: "))) { AllowNone = true };
                PromptPointResult firstResult = ed.GetPoint(first);
                // AllowNone lets an empty Enter end the selection the same way Esc does: both
                // return false.
                if (firstResult.Status != PromptStatus.OK) return false;

                var second = new PromptCornerOptions("\n" + Text("Capture_OppositeCorner", "Specify the opposite corner [Esc = back]: "), firstResult.Value);
                PromptPointResult secondResult = ed.GetCorner(second);
                // Anything but OK on the opposite corner only restarts the first-corner prompt;
                // the selection never ends from here.
                if (secondResult.Status != PromptStatus.OK) continue;

                corner1 = firstResult.Value;
                corner2 = secondResult.Value;
                return true;
            }
        }

        private string TakeSnapshot(Document doc, Point3d corner1, Point3d corner2, out Size contentSize)
        {
            contentSize = Size.Empty;
            string path = TempImageHelper.NewPath();
            try
            {
                // A true result is not trusted alone; the file must exist and be non-empty as
                // well.
                bool snapshotTaken = Snapshot.TrySnapshot(corner1, corner2, path, out contentSize);
                var info = new FileInfo(path);
                if (snapshotTaken && info.Exists && info.Length > 0) return path;
            }
            catch (Exception ex)
            {
                Log.Warn("ProDOC capture: snapshot failed.", ex);
            }

            // Reached on every failure path, whether it threw or not, so a failed snapshot never
            // leaves a file behind and is always reported.
            TempImageHelper.TryDelete(path);
            Write(doc, Text("Capture_SnapshotFailed", "The area could not be captured. Select it again."));
            return null;
        }

        private CaptureResult ShowPreview(string path, Size contentSize)
        {
            using var preview = new CapturePreviewForm(path, _catalog);

            string warning = LowResolutionWarning(contentSize);
            // The warning is set only when there is one, leaving the form's default in place
            // otherwise.
            if (warning != null) preview.Warning = warning;

            // Blocks until the preview closes; the form's Result is read after that, before the
            // form is disposed.
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(null, preview, false);
            return preview.Result;
        }

        private SessionItem AddToSession(Document doc, Guid? targetSessionId, string path, string intent, CaptureContext context)
        {
            try
            {
                return targetSessionId.HasValue
                    ? _manager.AddItem(targetSessionId.Value, path, ItemSource.Capture, intent, context)
                    : _manager.AddItem(doc, path, ItemSource.Capture, intent, context);
            }
            catch (Exception ex)
            {
                // The message is localised for the command line; the original exception is kept as
                // the inner exception for the log.
                throw new InvalidOperationException(
                    Format("Capture_AddFailedFormat", "The image could not be added to the session: {0}", ex.Message), ex);
            }
        }

        private static CaptureContext BuildContext(Document doc)
        {
            // Defaults are kept so that a failure partway through still yields a usable context,
            // with the fields that were read before the error.
            string drawingName = "";
            string layoutName = "";
            double[] viewCenter = Array.Empty<double>();
            double viewHeight = 0;
            double viewTwist = 0;

            try
            {
                drawingName = Path.GetFileName(doc.Name) ?? "";
                layoutName = LayoutManager.Current.CurrentLayout ?? "";

                using var view = doc.Editor.GetCurrentView();
                // Only X and Y of the view centre are stored.
                viewCenter = new[] { view.CenterPoint.X, view.CenterPoint.Y };
                viewHeight = view.Height;
                viewTwist = view.ViewTwist;
            }
            catch (Exception ex)
            {
                Log.Warn("ProDOC capture: view context not available.", ex);
            }

            return new CaptureContext
            {
                DrawingName = drawingName,
                LayoutName = layoutName,
                ViewCenter = viewCenter,
                ViewHeight = viewHeight,
                ViewTwist = viewTwist,
            };
        }

        // Before selecting the area the drawing must have focus, otherwise the mouse request goes
        // to the window that started the command.
        private static void FocusDrawing()
        {
            try
            {
                Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
            }
            catch (Exception ex)
            {
                Log.Debug("SetFocusToDwgView failed.", ex);
            }
        }

        private static void Write(Document doc, string message)
        {
            try
            {
                doc.Editor.WriteMessage("\n" + message);
            }
            catch (Exception ex)
            {
                Log.Debug("WriteMessage failed.", ex);
            }
        }

        /// <summary>
        /// A missing key falls back to the built-in English text.
        /// </summary>
        private static string Text(string key, string fallback) =>
            ProDocTexts.GetString(key, null) ?? fallback;

        /// <summary>
        /// Formats with the current culture, so numbers in messages follow the user's locale.
        /// </summary>
        private static string Format(string key, string fallback, params object[] args) =>
            string.Format(System.Globalization.CultureInfo.CurrentCulture, Text(key, fallback), args);
    }
}

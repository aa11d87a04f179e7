/*
 * Buffers wall segments, grouped by wall ObjectId, between StartCapture and either StopAndCollect
 * or Cancel. The state is static and shared by every caller, and Add does nothing unless a capture
 * is running. StopAndCollect hands back copies of the lists and then empties the buffer, so each
 * capture starts from nothing.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Буфер для перехвата сегментов стен во время захвата.
    /// </summary>
    public static class ExplodeBuffer
    {
        public static bool IsCapturing { get; private set; }

        /// <summary>
        /// Holds one segment list per wall. StartCapture, StopAndCollect and Cancel each clear it.
        /// </summary>
        private static readonly Dictionary<ObjectId, List<Segment>> _segments = new();

        public struct Segment
        {
            public Point3d Start, End;
            public Segment(Point3d start, Point3d end) { Start = start; End = end; }
        }

        public static void StartCapture()
        {
            _segments.Clear();
            IsCapturing = true;
        }

        public static Dictionary<ObjectId, List<Segment>> StopAndCollect()
        {
            IsCapturing = false;
            // Копируем перед очисткой — иначе словарь оставался пуст при возврате
            var result = new Dictionary<ObjectId, List<Segment>>(_segments.Count);
            foreach (var kvp in _segments)
                result[kvp.Key] = new List<Segment>(kvp.Value);
            _segments.Clear();
            return result;
        }
        /// <summary>Сброс без сохранения.</summary>
        public static void Cancel()
        {
            IsCapturing = false;
            _segments.Clear();
        }

        public static void Add(ObjectId wallId, Point3d start, Point3d end)
        {
            if (!IsCapturing) return;
            // The first Add for a wall creates its list. Later Adds append without checking, so a
            // repeated segment is stored twice.
            if (!_segments.TryGetValue(wallId, out var list))
                _segments[wallId] = list = new List<Segment>();
            list.Add(new Segment(start, end));
        }
    }
}

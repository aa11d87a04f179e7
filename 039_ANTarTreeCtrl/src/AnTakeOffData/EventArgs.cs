using System;

namespace AnTakeOffData
{
    /// <summary>How a measure slot takes its value from a drawing object.</summary>
    public enum EntModeCalc { NoData, Length, Area, BLOCK }

    /// <summary>What the palette asks the drawing side to do with an object.</summary>
    public enum EntAction { NONE, SHOWOBJECT, REPORT_ITEM }

    /// <summary>The kind of file loaded: a .qxml WBS project or a .tko estimate.</summary>
    public enum WbsMode { Wbs, Est }

    /// <summary>Slots of a measure that a drawing object can feed: 1..4 the value columns, 5 the result.</summary>
    public enum MisProperty { BlockLeft = 1, BlockLength = 2, BlockWidtht = 3, BlockHeight = 4, BlockDirection = 5 }

    /// <summary>Data passed between the tree controls and the drawing (the object is a drawing entity).</summary>
    public class AcadEventArgs : EventArgs
    {
        public object EntDBObject { get; set; }
        public string HandleDbObject { get; set; }
        public EntModeCalc ModeCalc { get; set; }
        public EntAction Mode { get; set; }
        public MovItem MovItem { get; set; }
        public string TAG { get; set; }
        public WbsManager WbsManager { get; set; }
    }

    public class MisItemEventArgs : EventArgs
    {
        public MisItem Item { get; set; }
        public EntModeCalc eModeCalc { get; set; }
    }

    public class LoadFileEventArgs : EventArgs
    {
        public WbsMode Mode { get; set; }
        public WbsManager WbsManager { get; set; }
    }

    /// <summary>A drawing object linked to a measure: when the object changes, the measure is measured again.</summary>
    public class TakeOffReactorElem
    {
        public object EntDBObject { get; set; }
        public object EntMisItem { get; set; }
        public EntModeCalc ModeCalc { get; set; }
    }
}

// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
// Part 017 hooks PaletteSet.StateChanged as "new PaletteSetStateEventHandler(handler)"; the stand-in's event is an
// EventHandler<PaletteSetStateEventArgs>, so this type wraps the handler and converts to it.

namespace Autodesk.AutoCAD.Windows
{
    public sealed class PaletteSetStateEventHandler
    {
        private readonly System.EventHandler<PaletteSetStateEventArgs> handler;

        public PaletteSetStateEventHandler(System.EventHandler<PaletteSetStateEventArgs> handler)
        {
            this.handler = handler;
        }

        public static implicit operator System.EventHandler<PaletteSetStateEventArgs>(PaletteSetStateEventHandler h) => h?.handler;
    }
}

/*
 * Resolves the window style to use for a model: the named style from WindowStyleManager, or a new
 * copy with the model's width, height and sill height overrides applied. It returns null for a
 * null model or an unknown style name.
 */
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Data
{
    public static class WindowEffectiveStyleResolver
    {
        public static WindowStyle GetEffective(WindowModel model)
        {
            if (model == null)
                return null;
            WindowStyle style = WindowStyleManager.Get(model.StyleName);
            if (style == null)
                return null;
            if (!model.HasOverrides)
                return style;
            return BuildOverridden(style, model);
        }

        private static WindowStyle BuildOverridden(WindowStyle style, WindowModel model)
        {
            // Builds a new object, so the shared managed style is never changed. Each dimension
            // falls back to the style's value when its override is null.
            return new WindowStyle
            {
                StyleName = style.StyleName,
                Width = model.OverrideWidth ?? style.Width,
                Height = model.OverrideHeight ?? style.Height,
                SillHeight = model.OverrideSillHeight ?? style.SillHeight,
                BlockName = style.BlockName,
                Category = style.Category,
                IsUserDefined = style.IsUserDefined
            };
        }
    }
}

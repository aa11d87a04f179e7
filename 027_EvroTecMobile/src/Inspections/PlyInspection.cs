/*
 * Hooks a PLY handler into an inspection registry: when the inspected model is an attachment whose
 * link ends in .ply and content is loaded, its local resource path is resolved and passed to the
 * callback.
 */
using EvroTec.Mobile.Anls;
using EvroTec.Mobile.Anlz;
using EvroTec.Mobile.UI;

namespace EvroTec.Mobile.Inspections;

public static class PlyInspection
{
    public static void Register(MobileInspectionRegistry inspection, Action<string> processPly)
    {
        // Plain assignment, so registering replaces any earlier OnAttachment handler instead of
        // chaining to it.
        inspection.OnAttachment = ctx => OnAttachment(ctx, processPly); 
    }

    private static void OnAttachment(MobileInspectionContext ctx, Action<string> processPly)
    {
        if (ctx.Model is not AnlsAttachment attachment)
        {
            return;
        }

        if (!attachment.HyperLink.EndsWith(".ply", StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        if (ctx.Content == null)
        {
            return;
        }

        if (!MobileResourceLocator.TryGetResourcePath(ctx.Content, attachment, out string? path, out string note))
        {
            throw new FileNotFoundException("PLY non disponibile: " + note);
        }

        processPly(path!);
    }
}

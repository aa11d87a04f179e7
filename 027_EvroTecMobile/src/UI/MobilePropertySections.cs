/*
 * Declares a callback type that takes a MobileInspectionContext and returns nothing.
 */
namespace EvroTec.Mobile.UI;

public delegate void MobileInspectionHandler(MobileInspectionContext context);

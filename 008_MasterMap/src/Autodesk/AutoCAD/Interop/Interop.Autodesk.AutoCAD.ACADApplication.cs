/*
 * Declares the part of the AutoCAD COM object model that the program uses to reach drawing
 * documents and the document collection. IAcadDocuments returns AcadDocument objects through Item
 * or Add. Each document exposes its layouts and paper space, and through the inherited
 * IAcadDatabase it also exposes model space and blocks. Every member is an InternalCall stub, so
 * the runtime forwards each call to the host through COM and no managed body runs.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Autodesk.AutoCAD.Interop {
    using Autodesk.AutoCAD.Interop.Common;

    /// <summary>
    /// TypeIdentifier lets the runtime treat this interface as the same type as any other
    /// declaration with this GUID, so objects obtained through other interop assemblies can be cast
    /// to it.
    /// </summary>
    [ComImport()]
    [Guid("C5F0E321-B751-49D5-BAAC-DDC2FA67C6D8")]
    [TypeIdentifierAttribute()]
    public interface IAcadDocument : Autodesk.AutoCAD.Interop.Common.IAcadDatabase {
        /// <summary>
        /// No InterfaceType attribute is given, so the runtime treats the interface as dual and
        /// binds calls by vtable position in declaration order. Moving members around would change
        /// which native method runs.
        /// </summary>
        [DispId(2)]
        Autodesk.AutoCAD.Interop.Common.AcadPaperSpace PaperSpace {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(20)]
        Autodesk.AutoCAD.Interop.Common.AcadLayouts Layouts {
            [DispId(20)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// FullName is marshalled as a BSTR, and Password goes as a VARIANT that callers may leave
        /// out.
        /// </summary>
        [DispId(42)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        AcadDocument Open([In(), MarshalAs(UnmanagedType.BStr)] string FullName, [In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object Password);

        [DispId(46)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        AcadDocument New([In(), MarshalAs(UnmanagedType.BStr)] string TemplateFileName);

        /// <summary>
        /// Both arguments travel as optional VARIANTs and can be left out independently of each
        /// other.
        /// </summary>
        [DispId(58)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Close([In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object SaveChanges, [In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object FileName);
        
        /// <summary>
        /// The getter and setter share dispatch ID 62, forming a COM property get and put pair.
        /// </summary>
        [DispId(62)]
        Autodesk.AutoCAD.Interop.Common.AcadLayout ActiveLayout {
            [DispId(62)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(62)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }
        
        [DispId(68)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void StartUndoMark();

        [DispId(69)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void EndUndoMark();
    }

    [ComImport()]
    [Guid("E725B837-BAD5-451E-97D4-6417B5B70EC7")]
    [TypeIdentifierAttribute()]
    [DefaultMemberAttribute("Item")]
    public interface IAcadDocuments : IEnumerable {
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcadDocument Item([In(), MarshalAs(UnmanagedType.Struct)] object Index);

        [DispId(1610743812)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        AcadDocument Add([In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object TemplateName);
    }
}

/*
 * Declares the shared AutoCAD COM types used here: the colour and lineweight enumerations, and the
 * database interface that document objects inherit. The enums carry GUIDs and scoped type
 * identifiers so that values passed across interop match the host's own type library definitions.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Autodesk.AutoCAD.Interop {
    namespace Common {
        /// <summary>
        /// The named colours occupy 1 to 7, while ByBlock (0) and ByLayer (256) fall outside that
        /// run. A range check from 1 to 7 therefore does not cover every valid member.
        /// </summary>
        [Guid("DCD27819-5EC0-4D97-936E-15767573C980")]
        [TypeIdentifierAttribute("39FFAA00-8623-488F-8C53-DD3B0B7A464F", "Autodesk.AutoCAD.Interop.Common.ACAD_COLOR")]
        public enum ACAD_COLOR {

            acByBlock = 0,

            acRed = 1,

            acYellow = 2,

            acGreen = 3,

            acCyan = 4,

            acBlue = 5,
            acMagenta = 6,

            acWhite = 7,

            acByLayer = 256,
        }

        /// <summary>
        /// Each positive value equals the digits in its member name, so acLnWt025 is 25, following
        /// AutoCAD's hundredths-of-a-millimetre convention.
        /// </summary>
        [Guid("C9B8AD2B-4DDA-42F8-8279-03F7061826C0")]
        [TypeIdentifierAttribute("39FFAA00-8623-488F-8C53-DD3B0B7A464F", "Autodesk.AutoCAD.Interop.Common.ACAD_LWEIGHT")]
        public enum ACAD_LWEIGHT {

            acLnWt000 = 0,

            acLnWt005 = 5,

            acLnWt009 = 9,

            acLnWt013 = 13,

            acLnWt015 = 15,

            acLnWt018 = 18,

            acLnWt020 = 20,

            acLnWt025 = 25,

            acLnWt030 = 30,

            acLnWt035 = 35,

            acLnWt040 = 40,

            acLnWt050 = 50,

            acLnWt053 = 53,

            acLnWt060 = 60,
            
            acLnWt070 = 70,
            
            acLnWt080 = 80,
            
            acLnWt090 = 90,
            
            acLnWt100 = 100,
            
            acLnWt106 = 106,
            
            acLnWt120 = 120,
            
            acLnWt140 = 140,
            
            acLnWt158 = 158,
            
            acLnWt200 = 200,
            
            acLnWt211 = 211,
            
            /// <summary>
            /// The negative members are inheritance modes, not widths. Any code that computes with
            /// the value must handle -1, -2 and -3 before treating it as a thickness.
            /// </summary>
            acLnWtByLayer = -1,
            
            acLnWtByBlock = -2,
            
            acLnWtByLwDefault = -3,
        }

        [ComImport()]
        [Guid("3280D375-1DE4-4DA2-89EE-591E860056DC")]
        [TypeIdentifierAttribute()]
        public interface IAcadDatabase {
            [DispId(1)]
            AcadModelSpace ModelSpace {
                [DispId(1)]
                [return: MarshalAs(UnmanagedType.Interface)]
                [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
                get;
            }
            
            [DispId(3)]
            AcadBlocks Blocks {
                [DispId(3)]
                [return: MarshalAs(UnmanagedType.Interface)]
                [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
                get;
            }
            
            [DispId(5)]
            AcadGroups Groups {
                [DispId(5)]
                [return: MarshalAs(UnmanagedType.Interface)]
                [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
                get;
            }

            /// <summary>
            /// ObjectID is a 64-bit long, and the result comes back as a late-bound IDispatch
            /// object that callers cast to the entity interface they expect.
            /// </summary>
            [DispId(19)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            object ObjectIdToObject([In()] long ObjectID);
        }
    }
}

/*
 * Describes one CRC variant as a value that cannot change after construction: width, polynomial,
 * initial value, output XOR mask and the direct and reflection flags. Values come either from
 * explicit arguments or from one of the CRCCode presets, and both paths go through Initialize,
 * which also computes the hash code once. The copy constructor takes every field, hash included,
 * as it stands. Equality, inequality and Equals compare the stored hash and every parameter, and
 * the fields are exposed only through read-only properties.
 */
using System;


namespace LicUtility
{
	//
	//enum containing all presets:
	//-----------------------------
	//
    public enum CRCCode { CRC12=0, CRC_CCITT=1, CRC16=2, CRC32=3 };

	//
	//CRCSettings struct:
	//--------------------
	//
    public struct CRCSettings
    {
		
		//
		//fields:
		//--------
		//
        private int mOrder;							//length of the crc (e.g.: 16)
        private int mDirect;						//test bit
        private uint mPolynom;						//polynom
        private ulong mCrcInit;						//crc initial value
        private ulong mCrcXor;						//crc xor mask
        private int mRefIn;							//flip bits in messages if not set
        private int mRefOut;						//flip crc if not set
        /// <summary>
        /// Set only by Initialize or by the copy constructor; a default-constructed CRCSettings
        /// keeps 0 here.
        /// </summary>
        private int mHashCode;						//hashcode member variables

        //
        // constructors:
        //--------------
		//
        public CRCSettings(int order, bool direct, uint polynom, ulong crcinit, ulong crcxor, bool refin, bool refout)
        {
            // A struct constructor must assign every field before it may call an instance method
            // such as Initialize, so all fields are zeroed first.
            mOrder = 0; mDirect = 0; mPolynom = 0; mCrcInit = 0; mCrcXor = 0; mRefIn = 0; mRefOut = 0; mHashCode = 0;
            // The bool flags are stored as 1 or 0, which is why Direct, RefIn and RefOut report
            // ints.
            Initialize(order, (direct == true ? 1 : 0), polynom, crcinit, crcxor, (refin == true ? 1 : 0), (refout == true ? 1 : 0));
        }
        public CRCSettings(CRCCode defaultCode)
        {
            mOrder = 0; mDirect = 0; mPolynom = 0; mCrcInit = 0; mCrcXor = 0; mRefIn = 0; mRefOut = 0; mHashCode = 0;
            // An enum value outside the four presets leaves every field at zero, hash included, so
            // the result compares equal to a default CRCSettings.
            switch (defaultCode)
            {
                case CRCCode.CRC12: Initialize(12, 1, 0x80F, 0, 0, 1, 1); break;
                case CRCCode.CRC_CCITT: Initialize(16, 1, 0x1021, 0xFFFF, 0, 0, 0); break;
                case CRCCode.CRC16: Initialize(16, 1, 0x8005, 0, 0, 1, 1); break;
                case CRCCode.CRC32: Initialize(32, 1, 0x04C11DB7, 0xFFFFFFFF, 0xFFFFFFFF, 1, 1); break;
                default: return;
            }
        }
        public CRCSettings(CRCSettings copySettings)
        {
            // Copies the stored hash instead of recomputing it, so the copy stays equal to its
            // source.
            mOrder = copySettings.mOrder;
            mDirect = copySettings.mDirect;
            mPolynom = copySettings.mPolynom;
            mCrcInit = copySettings.mCrcInit;
            mCrcXor = copySettings.mCrcXor;
            mRefIn = copySettings.mRefIn;
            mRefOut = copySettings.mRefOut;
            mHashCode = copySettings.mHashCode;
        }

		//
		//member functions:
		//------------------

        private void Initialize(int order, int direct, uint polynom, ulong crcinit, ulong crcxor, int refin, int refout)
        {
            mOrder = order;
            mDirect = direct;
            mPolynom = polynom;
            mCrcInit = crcinit;
            mCrcXor = crcxor;
            mRefIn = refin;
            mRefOut = refout;
            // A plain sum with the unsigned values cast to int; for the CRC16 preset it is 16 + 1
            // + 32773 + 0 + 0 + 1 + 1 = 32792. Different settings can reach the same sum, so the
            // operators compare every field as well.
            mHashCode = order + direct + (int)polynom + (int)crcinit + (int)crcxor + refin + refout;
        }

        #region "public fields & properties & operators & overrides:"


        //
        // properties:
        // ------------
	    //

        public int Order
        {
            get { return mOrder; }
        }
        public int Direct
        {
            get { return mDirect; }
        }
        public uint Polynom
        {
            get { return mPolynom; }
        }
        public ulong CrcInit
        {
            get { return mCrcInit; }
        }
        public ulong CrcXor
        {
            get { return mCrcXor; }
        }
        public int RefIn
        {
            get { return mRefIn; }
        }
        public int RefOut
        {
            get { return mRefOut; }
        }

		//
		//operators:
		//-----------
		//
        public static bool operator ==(CRCSettings x, CRCSettings y)
        {
            // The hash check rejects most unequal pairs early; when hashes match, the field
            // comparisons decide the result.
            if (x.mHashCode == y.mHashCode &&
                x.mCrcInit == y.mCrcInit &&
                x.mCrcXor == y.mCrcXor &&
                x.mDirect == y.mDirect &&
                x.mOrder == y.mOrder &&
                x.mPolynom == y.mPolynom &&
                x.mRefIn == y.mRefIn &&
                x.mRefOut == y.mRefOut)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool operator !=(CRCSettings x, CRCSettings y)
        {
            // The exact negation of ==, so for any pair exactly one of the two operators returns
            // true.
            if (x.mHashCode != y.mHashCode ||
                x.mCrcInit != y.mCrcInit ||
                x.mCrcXor != y.mCrcXor ||
                x.mDirect != y.mDirect ||
                x.mOrder != y.mOrder ||
                x.mPolynom != y.mPolynom ||
                x.mRefIn != y.mRefIn ||
                x.mRefOut != y.mRefOut)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

		//
		//overrides:
		//-----------
		//
        public override string ToString()
        {
            // Polynomial, initial value and XOR mask print in uppercase hex without a prefix; the
            // flags print as 0 or 1.
            return "order = " + Order.ToString() + ", direct=" + Direct.ToString() + ", poly=" + Polynom.ToString("X") + ", CRCinit = " + CrcInit.ToString("X")
				 + ", crcxor=" + CrcXor.ToString("X") + "; refin =" + RefIn.ToString() + ", refout=" + RefOut.ToString();

        }
        public override int GetHashCode()
        {
            return mHashCode;
        }
        public override bool Equals(System.Object obj)
        {
            // A null or non-CRCSettings object fails the type test before the cast runs, so the
            // cast cannot throw and the result is false.
            return (obj is CRCSettings && this == (CRCSettings)obj);
        }

		//
		//end of #region "public fields & properties & operators & overrides":
		//
        #endregion
    }

}

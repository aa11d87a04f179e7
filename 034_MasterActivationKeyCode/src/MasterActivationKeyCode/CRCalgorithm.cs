using System;

namespace MasterActivationKeyCode
{
	/// <summary>
	/// A CRC parameter set with no setters. Direct, RefIn and RefOut are held as 0 or 1, and
	/// mHashCode is derived once in Initialize.
	/// </summary>
	public struct CRCSettings 
	{
		private int  mOrder;
		private int  mDirect;
		private uint mPolynom;
		private ulong  mCrcInit;
		private ulong  mCrcXor;
		private int  mRefIn;
		private int  mRefOut;
		private int mHashCode;

		public  int Order {
			get{ return mOrder;}
		}
		public  int Direct {
			get{ return mDirect;}
		}
		public uint Polynom {
			get{ return mPolynom;}
		}
		public  ulong CrcInit {
			get{ return mCrcInit;}
		}
		public  ulong CrcXor {
			get{ return mCrcXor;}
		}
		public  int RefIn {
			get{ return mRefIn;}
		}
		public  int RefOut {
			get{ return mRefOut;}
		}

		/// <summary>
		///  Initialization
		/// </summary>
		/// <param name="order">
		///  Order of the polynomial - crc size
		/// </param>
		/// <param name="direct"> 1 - direct , 0 - non-direct </param>
		/// <param name="polynom"> polynom without the highest bit</param>
		/// <param name="crcinit"> initial crc value </param>
		/// <param name="crcxor"> xor mask for the final crc value </param>
		/// <param name="refin"> reflect input bytes </param>
		/// <param name="refout"> reflect output crc </param>
		public CRCSettings(int order, bool direct, uint polynom, ulong crcinit, ulong crcxor, bool refin, bool refout) {
			// A struct constructor must assign every field before it may call an instance method
			// such as Initialize.
			mOrder = mDirect = mRefIn = mRefOut = 0;
			mPolynom = 0; mCrcInit = mCrcXor = 0;
			mHashCode = 0;

			Initialize(order, direct ? 1 : 0, polynom, crcinit, crcxor, refin ? 1 : 0, refout ? 1 : 0);

		}

		/// <summary>
		///  This constructor created the default CRC type.
		/// </summary>
		public CRCSettings(CRCCode defaultCode) {
			mOrder = mDirect = mRefIn = mRefOut = 0;
			mPolynom = 0; mCrcInit = mCrcXor = 0;
			mHashCode = 0;
			// A CRCCode not listed here leaves every field zero.
			switch (defaultCode) {
				case CRCCode.CRC12:
					Initialize(12, 1, 0x80f, 0x000, 0x000, 1, 1);
					break;
				case CRCCode.CRC_CCITT:
					// Polynom omits the top bit, so for order 16 the value 0x1021 stands for x^16
					// + x^12 + x^5 + 1.
					Initialize(16, 1, 0x1021, 0xFFFF, 0x0000, 0, 0);
					break;
				case CRCCode.CRC16:
					Initialize(16, 1, 0x8005, 0x0000, 0x0000, 1, 1);
					break;
				case CRCCode.CRC32:
					Initialize(32, 1, 0x04c11db7, 0xffffffff, 0xffffffff, 1, 1);
					break;
				
			}
		}
		/// <summary>
		///  This constructor created a copy of CRCSettings.
		/// </summary>
		/// <param name="copySettings">Data to copy from</param>
		public CRCSettings(CRCSettings copySettings) {
			mOrder = copySettings.mOrder;
			mDirect = copySettings.mDirect;
			mPolynom = copySettings.mPolynom;
			mCrcInit = copySettings.mCrcInit;
			mCrcXor = copySettings.mCrcXor;
			mRefIn = copySettings.mRefIn;
			mRefOut = copySettings.mRefOut;
			mHashCode = copySettings.mHashCode;
		}

		private void Initialize(int order, int direct, uint polynom, ulong crcinit, ulong crcxor, int refin, int refout) {
			mOrder = order;
			mDirect = direct;
			mPolynom = polynom;
			mCrcInit = crcinit;
			mCrcXor = crcxor;
			mRefIn = refin;
			mRefOut = refout;
			// The sum is truncated to int, so different settings can share a hash; that is why ==
			// also compares every field.
			mHashCode = (int) (order + direct + polynom + (long) crcinit + (long) crcxor + refin + refout);
		}

		public static  bool operator == (CRCSettings x, CRCSettings y) {
			// make sure the hash codes are all equal
			if ( (x.mHashCode != y.mHashCode) || (x.mCrcInit != y.mCrcInit) || (x.mCrcXor != y.mCrcXor) ||
				(x.mDirect != y.mDirect) || (x.mOrder != y.mOrder) || (x.mPolynom != y.mPolynom) ||
				(x.mRefIn != y.mRefIn) || (x.mRefOut != y.mRefOut))
				return false;
			else
				return true;

		}

		public static bool operator != (CRCSettings x, CRCSettings y) {
			// make sure the hash codes are all equal
			if ( (x.mHashCode == y.mHashCode) && (x.mCrcInit == y.mCrcInit) && (x.mCrcXor == y.mCrcXor) &&
				(x.mDirect == y.mDirect) && (x.mOrder == y.mOrder) && (x.mPolynom == y.mPolynom) &&
				(x.mRefIn == y.mRefIn) && (x.mRefOut == y.mRefOut))
				return false;
			else
				return true;
		}
		public override string ToString() {
			return "order = " + Order + ", direct=" + Direct + ", poly=" + Polynom.ToString("X") + ", CRCinit = " +
				CrcInit.ToString("X") + ", crcxor=" + CrcXor.ToString("X") + "; refin =" + RefIn + ", refout=" + RefOut;
		}
		public override int GetHashCode() {
			return mHashCode;
		}
		public override bool Equals(object obj) {
			if (obj is CRCSettings)
				return this == (CRCSettings)obj;
			else
				return false;
		}
		
	}

	public class CRCTool 
	{
		private CRCSettings m_settings;

		/// <summary>
		///  Generates all the possible polynomials of "order" bits, starting with the least
		///  significant bit.
		/// </summary>
		/// <param name="order"> The order of polynomials (max polynomial). </param>
		/// <returns> All the possible polynomials of the specified order. </returns>
		static public long[] GeneratePolynomials(long order) {
			// For order 4, maxpoly is 16, so candidates 8 to 15 are tested, and the unused slots
			// of the 8-slot array stay zero.
			long maxpoly = (long) Math.Pow(2, order);
			// half of the generated polynomials are reciprocals, or reflections of their
			// counterpart (skipping the first half + the least significant bit would organize these)
			// so, the possible polynomials -> maxpoly / 2
			long[] possibilities = new long[maxpoly / 2];
			long index = 0;

			for (long i = maxpoly / 2; i < maxpoly; i++) {
				if (IsIrreducibility(possibilities, i))
					possibilities[index++] = i;
			}
			return possibilities;
		}

		/// <summary>
		///  Check if the specified polynomial is both irreducible and prime relative
		///  to all the entries in the array polArray.
		/// </summary>
		/// <param name="polArray"> An array to check all of its elements in reference to the
		///  specified polynomial. </param>
		/// <param name="poly"> Polynomial to check </param>
		/// <returns></returns>
		static private bool IsIrreducibility(long[] polArray, long poly) {
			for (long i = 0; i < polArray.Length; i++) {
				// Accepted entries are filled from the front, so the first zero marks the end of
				// the list.
				if (polArray[i] == 0)
					return true;

				if ((poly % polArray[i]) == 0) 
					return false;
			}
			return true;
		}

		public  CRCSettings Settings {
			get{ return m_settings;}
		}

		public CRCTool() {
			Init(CRCCode.CRC16);
		}

		public CRCTool(CRCCode CodingType) {
			Init(CodingType);
		}

		public CRCTool(int order, bool direct, uint polynom, ulong crcinit, ulong crcxor, bool refin, bool refout) {
			Init(order, direct, polynom, crcinit, crcxor, refin, refout);
		}

		public void Init(int order, bool direct, uint polynom, ulong crcinit, ulong crcxor, bool refin, bool refout) {
			m_settings = new CRCSettings(order, direct, polynom, crcinit, crcxor, refin, refout);
			Init();
		}

		public void Init(CRCSettings initSettings) {
			m_settings = new CRCSettings(initSettings);
			Init();
		}

		public void Init(CRCCode CodingType) {
			m_settings = new CRCSettings(CodingType);
			Init();
		}

		private  ulong[]  mCrctab = new ulong[256];

		private  ulong mCrcmask;
		private  ulong mCrchighbit;
		private  ulong mCrcinit_direct;
		private  ulong mCrcinit_nondirect;

		/// <summary>
		/// A table-driven CRC that starts from the direct initial value, so no trailing zero bytes
		/// are fed. Order must be at least 8, because the table index comes from the top 8 bits.
		/// </summary>
		public  ulong CrcTableFast(byte[] p) {
			// canonical - direct - initial
			ulong crc = mCrcinit_direct;

			// if refin, we do reflection
			if (m_settings.RefIn != 0)  {
				// For reflected input the register runs right-shifting, so the initial value is
				// reflected to match.
				crc = reflect(crc, m_settings.Order);
			}

			// crcinit_direct is CRC value used at the starting point
			// and during.
			if (m_settings.RefIn == 0) {
				// In this case, would be easier to extend the buffer by the
				// length used to represent the selected order, ie - if the order
				// is 12, use uint16 (which is the next biggest, 16) to represent it
				// instead.  This would allow easy bit-shifting outside the bounds.
				// (It's more elegant just to do the transformation)
				for (int i = 0; i < p.Length; i++)
					crc = (crc << 8) ^ mCrctab[ ((crc >> (m_settings.Order - 8)) & 0xff) ^ p[i]];
			}
			else {
				for (int i = 0; i < p.Length; i++)
					crc = (crc >> 8) ^ mCrctab[ (crc & 0xff) ^ p[i]];
			}
			
			// If refin != refout, we need to reflect output 
			if ((m_settings.RefOut ^ m_settings.RefIn) != 0)
				crc = reflect(crc, m_settings.Order);

			// The crc needs to be xor'd with crc xor value (CrcXor)
			crc ^= m_settings.CrcXor;
			// Left shifts leave bits above Order in crc, and the mask trims them; for order 16 the
			// mask is 0xFFFF.
			crc &= mCrcmask;
			return crc;
		}


		/// <summary>
		/// A table-driven CRC from the non-direct initial value: message bytes are shifted into the
		/// register, then zero bytes flush it.
		/// </summary>
		public  ulong CrcTable(byte[] p) 
		{
			ulong crc = mCrcinit_nondirect;
			if (m_settings.RefIn != 0)  {
				crc = reflect(crc, m_settings.Order);
			}
			if (m_settings.RefIn == 0) {
				for (int i = 0; i < p.Length; i++)
					crc = ((crc << 8) | p[i]) ^ mCrctab[(crc >> (m_settings.Order - 8)) & 0xff];
			}
			else {
				for (int i = 0; i < p.Length; i++)
					crc = ((crc >> 8) | ((ulong)p[i] << (m_settings.Order - 8))) ^ mCrctab[crc & 0xff];
			}
			if (m_settings.RefIn == 0) {
				// Feeding Order/8 zero bytes (2 for CRC16) pushes the last message bits through
				// the division.
				for (int i = 0; i < (m_settings.Order / 8); i++)
					crc = (crc << 8) ^ mCrctab[(crc >> (m_settings.Order - 8)) & 0xff];
			}
			else {
				for (int i = 0; i < (m_settings.Order / 8); i++)
					crc = (crc >> 8) ^ mCrctab[crc & 0xff];
			}
			// if (refin ^ refut) -> refelct it
			if ((m_settings.RefOut ^ m_settings.RefIn) != 0)
				crc = reflect(crc, m_settings.Order);

			// The crc needs to be xor'd with crcxor
			crc ^= m_settings.CrcXor;
			crc &= mCrcmask;
			return(crc);
		}


		/// <summary>
		/// A reference bit-wise CRC that shifts each message bit in and reduces by Polynom whenever
		/// the outgoing top bit was set.
		/// </summary>
		public ulong CrcBitByBit(byte []p) {
			int i;
			ulong j, c, bit;
			ulong crc = mCrcinit_nondirect;
			for (i=0; i<p.Length; i++) {
				c = p[i];
				if (m_settings.RefIn != 0)
					c = reflect(c, 8);
				for (bit = 0x80; bit > 0; bit >>= 1) {
					j = crc & mCrchighbit;
					crc <<= 1;
					if ((c & bit) != 0)
						crc |= 1;
					if (j != 0)
						crc = crc ^ m_settings.Polynom;
				}
			}
			// Order zero bits flush the message through the register, which the direct variants
			// avoid by starting from mCrcinit_direct.
			for (i=0; i<m_settings.Order; i++) {
				j = crc & mCrchighbit;
				crc = crc << 1;
				if (j != 0)
					crc = crc ^ m_settings.Polynom;
			}
			if (m_settings.RefOut != 0)
				crc = reflect(crc, m_settings.Order);
			crc = crc ^ m_settings.CrcXor;
			crc = crc & mCrcmask;
			return crc;
		}

		/// <summary>
		/// The message bit is xored with the outgoing top bit instead of being shifted in, so no
		/// zero bits are appended.
		/// </summary>
		public ulong CrcBitByBitFast(byte[] p) {
			int i;
			ulong j, bit;
			ulong crc = mCrcinit_direct;

			for (i=0; i<p.Length; i++) {
				ulong c = p[i];
				if (m_settings.RefIn != 0)
					c = reflect(c, 8);
				for (bit = 0x80; bit != 0; bit >>= 1) {
					j = crc & mCrchighbit;
					crc <<= 1;
					if ((c & bit) != 0)
						j ^= mCrchighbit;
					if (j != 0)
						crc = crc ^ m_settings.Polynom;
				}
			}
			if (m_settings.RefOut > 0)
				crc = reflect(crc, m_settings.Order);
			crc ^= m_settings.CrcXor;
			crc &= mCrcmask;
			return crc;
		}

		/// <summary>
		/// A fixed CRC-CCITT (init 0xFFFF, no reflection, no final xor) that ignores m_settings.
		/// The uint carries bits above 16 during shifts, and the ushort cast keeps the low 16.
		/// </summary>
		public ushort CalcCRCITT(byte [] p) {
			int PNUM = 0;
			uint crc = 0xFFFF;
			uint tmp;
			while (PNUM < p.Length) {
				tmp = (uint) (p[PNUM] << 8);
				PNUM++;
				int nIndex = 0;
				while (nIndex < 8) {
					if ((((crc ^ tmp) & 0x8000) != 0))
						crc = unchecked((uint)((crc << 1) ^ 0x1021));
					else
						crc <<= 1;
					tmp <<= 1;
					nIndex++;
				}
			}
			return (ushort) crc;
		}

		public override string ToString() {
			return m_settings.ToString();
		}

		/// <summary>
		/// Reverses the low bitnum bits and drops the rest: reflect(0x3, 4) is 0xC and
		/// reflect(0x01, 8) is 0x80. bitnum must be 1 to 64.
		/// </summary>
		private ulong reflect(ulong crc, int bitnum) {
			// reflects the lower 'bitnum' bits of 'crc'
			ulong i, j=1, crcout=0;
			for (i=(ulong)1<<(bitnum-1); i != 0; i>>=1) {
				if ((crc & i) != 0) crcout |= j;
				j <<= 1;
			}
			return crcout;
		}

		/// <summary>
		/// Entry i is the register after byte i passes through eight division steps at the top of
		/// an Order-bit register. For reflected input, both the byte and the result are reflected
		/// so the right-shifting loops can use the table.
		/// </summary>
		private void generate_crc_table() {
			int i, j;
			ulong bit, crc;
			for (i=0; i<256; i++) {
				crc = (ulong) i;
				if (m_settings.RefIn != 0)
					crc = reflect(crc, 8);
				crc <<= m_settings.Order-8;
				for (j=0; j<8; j++) {
					bit = crc & mCrchighbit;
					crc<<= 1;
					if (bit != 0)
						crc ^=  m_settings.Polynom;
				}
				if (m_settings.RefIn != 0)
					crc = reflect(crc, m_settings.Order);
				crc &= mCrcmask;
				mCrctab[i] = crc;
			}
		}


		/// <summary>
		///  Set up all the variables not passed by the constructor.
		///  (mostly varibles derived from passed variables)
		/// </summary>
		private void Init() {
			// The mask is built as (2^(Order-1) - 1) * 2 + 1, so order 64 needs no shift by 64,
			// which C# would reduce to a shift by 0; order 16 gives 0xFFFF.
			mCrcmask = (((ulong) 1 << (m_settings.Order-1)) - 1) << 1 | 1;
			mCrchighbit = (ulong) ((ulong) 1 << (m_settings.Order - 1));
			// The table uses mCrchighbit and mCrcmask, so those must be set first.
			generate_crc_table();
			ulong bit, crc;

			if (m_settings.Direct == 0) {
				// anti-canonical - non-direct - initial. This is, presumably, where you don't
				// align the polynomial to the top of the newly  non-xor'd crc value, which makes sense
				// because these are normal modular division operations, that will always remove the
				// MSB anyway (and they are really inefficient)
				mCrcinit_nondirect = m_settings.CrcInit;
				// Running Order zero bits through the division turns the non-direct initial value
				// into the direct one.
				crc = m_settings.CrcInit;
				for (int i=0; i<m_settings.Order; i++) {
					bit = crc & mCrchighbit;
					crc<<= 1;
					if (bit != 0) crc ^= m_settings.Polynom;
				}
				crc &= mCrcmask;
				mCrcinit_direct = crc;
			}
			else {
				// canonical - direct - initial
				// (though non-direct doesn't look that bad either, just aligns things weirdly)
				mCrcinit_direct = m_settings.CrcInit;
				// Runs the division backwards Order times to recover the non-direct value from the
				// direct one. This relies on Polynom having its lowest bit set.
				crc = m_settings.CrcInit;
				for (int i=0; i<m_settings.Order; i++) {
					bit = crc & 1;
					if (bit!=0) crc^= m_settings.Polynom;
					crc >>= 1;
					if (bit!=0) crc |= mCrchighbit;
				}
				mCrcinit_nondirect = crc;
			}
		}
	}
	
}

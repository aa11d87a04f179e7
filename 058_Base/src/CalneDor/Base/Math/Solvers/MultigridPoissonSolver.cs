/*
 * Solves a 2-D Poisson problem, where the discrete five-point Laplacian of the unknown equals a
 * right-hand side, by full multigrid on a 1-based square grid of 2^k+1 points per side. mglin
 * restricts the right-hand side down to a 3x3 grid and solves that exactly. For each finer level
 * it then interpolates the coarser solution as a starting guess and runs ncycle V-cycles of
 * red-black Gauss-Seidel smoothing, residual restriction, coarse correction and interpolation. The
 * caller's array carries the right-hand side in and the solution out, and GetSize gives the
 * dimension to allocate for it. Subscribers to Iteration are told after each V-cycle and may
 * cancel.
 */
using System;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;
using CalneDor.Core;

namespace CalneDor.Base.Math.Solvers
{
	public sealed class MultigridPoissonSolver
	{
		#region Private constants

		private const int MaximumGridCount = 15;
		private const int PreSmoothingCount = 1;
		private const int PostSmoothingCount = 1;

		#endregion

		#region Public events

		public event MultigridPoissonSolverIterationEventHandler Iteration;
		
		#endregion

		#region Static constructor

		static MultigridPoissonSolver()
		{
			CalneDor.Licensing.Checks.CheckLicense(60);
		}

		#endregion

		#region Public static methods

		/// <summary>
		/// Example: width 100, height 60 gives log2(100) of about 6.64, rounded up to 7, so 128 + 2
		/// = 130; an array of 130 x 130 passed with n = 130 gives mglin a 129-point grid at indices
		/// 1..129.
		/// </summary>
		public static int GetSize(int width, int height)
		{
			Checks.CheckTrue(width > 0);
			Checks.CheckTrue(height > 0);

			return (int)System.Math.Round(System.Math.Pow(2, System.Math.Ceiling(System.Math.Log(System.Math.Max(width, height), 2))) + 2);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// u must be at least n x n; returns false when n - 1 is not 2^k+1, when the grid is too
		/// deep, or when a handler cancels.
		/// </summary>
		public bool mglin(double[,] u, int n, int ncycle)
		{
			Checks.CheckNotNull(u);
			Checks.CheckTrue(n > 0);
			Checks.CheckTrue(ncycle > 0);

			// Turns the array dimension into the highest usable index, since every grid here is
			// 1-based.
			n--;
		
			int nf, nfmax, nplus, ng, m, jcycle;
		
			double[][,] uu = new double[16][,];
			double[][,] rhs = new double[16][,];
			double[][,] res = new double[16][,];
			double[][,] v = new double[16][,];

			int nmax = 0;
		
			// Leaves nmax = floor(log2(n)); for n = 129 the shifts run 64, 32, 16, 8, 4, 2, 1, so
			// nmax = 7.
			for (nplus = n; (nplus >>= 1) != 0; nmax++) ;
		
			if (n != 1 + (1 << nmax))
				return false;
		
			// Level arrays hold 16 slots, so deeper grids cannot be stored.
			if (nmax > 15)
				return false;
		
			ng = n / 2 + 1;
			nfmax = nmax - 1;

			rhs[nfmax] = new double[ng + 1, ng + 1];
			restrict(rhs[nfmax], u, ng);

			// For n = 129 this fills rhs[6..1] with sides 65, 33, 17, 9, 5 and 3.
			while (ng > 3)
			{
				ng = ng / 2 + 1;
				rhs[nfmax = nfmax - 1] = new double[ng + 1, ng + 1];
				restrict(rhs[nfmax], rhs[nfmax + 1], ng);
			}

			ng = 3;
			v[1] = new double[ng + 1, ng + 1];
			res[1] = new double[ng + 1, ng + 1];
			rslv(v[1], rhs[1]);
			rhs[1] = null;
		
			nf = nmax;

			long progressCovered = 0;
			// One unit per V-cycle on levels 2..nf; progressCovered is reported before it is
			// incremented, so it runs from 0 to progressTotal - 1.
			long progressTotal = (nf - 1) * ncycle;

			for (m = 2; m <= nf; m++)
			{
				ng = 2 * ng - 1;
				v[m] = new double[ng + 1, ng + 1];
				res[m] = new double[ng + 1, ng + 1];
				uu[m] = new double[ng + 1, ng + 1];
				dpsinit(v[m], v[m - 1], ng);
				// The finest level reads u directly, so u is only written at the final copy and
				// keeps its input on early return.
				copy(res[m], m == nf ? u : rhs[m], ng);

				for (jcycle = 1; jcycle <= ncycle; jcycle++)
				{
					int ngrid = ng;

					// Down leg: smooth, form the residual, restrict it as the next coarser
					// right-hand side and start that level's correction from zero.
					for (int k = m; k >= 2; k--)
					{
						for (int jpost = 1; jpost <= 1; jpost++)
							slvsml0(v[k], res[k], ngrid);

						resid(uu[k], v[k], res[k], ngrid);
						ngrid = ngrid / 2 + 1;
						restrict(res[k - 1], uu[k], ngrid);
						zerof(v[k - 1], ngrid);
					}

					rslv(v[1], res[1]);
					ngrid = 3;

					// Up leg: add the interpolated coarse correction, then smooth again.
					for (int k = 2; k <= m; k++)
					{
						ngrid = 2 * ngrid - 1;
						interpolateAndCorrect(v[k], v[k - 1], uu[k], ngrid);

						for (int jpre = 1; jpre <= 1; jpre++)
							slvsml0(v[k], res[k], ngrid);
					}

					if (Iteration != null)
					{
						MultigridPoissonSolverIterationEventArgs args =
							new MultigridPoissonSolverIterationEventArgs(progressCovered, progressTotal);

						Iteration(this, args);

						if (args.Cancel)
							return false;
					}

					progressCovered++;
				}
			}

			copy(u, v[nf], n);

			ng = n;

			for (m = nf; m >= 2; m--)
			{
				uu[m] = null;
				res[m] = null;
				v[m] = null;
		
				if (m != nf)
					rhs[m] = null;

				ng = ng / 2 + 1;
			}

			res[1] = null;
			v[1] = null;
		
			return true;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// uc is scratch: it is overwritten with the interpolated correction before being added to
		/// u.
		/// </summary>
		private static void interpolateAndCorrect(double[,] u, double[,] v, double[,] uc, int n)
		{
			dpsinit(uc, v, n);

			for (int j = 1; j <= n; j++)
			{
				for (int i = 1; i <= n; i++)
				{
					u[i, j] += uc[i, j];
				}
			}
		}

		private static void copy(double[,] a, double[,] b, int n)
		{
			for (int j = 1; j <= n; j++)
			{
				for (int i = 1; i <= n; i++)
				{
					a[j, i] = b[j, i];
				}
			}
		}

		private static void zerof(double[,] u, int n)
		{
			for (int j = 1; j <= n; j++)
			{
				for (int i = 1; i <= n; i++)
				{
					u[i, j] = 0;
				}
			}
		}
		
		/// <summary>
		/// Interior points use half weighting (centre 1/2, four neighbours 1/8 each); boundary rows
		/// and columns are copied from every second fine point.
		/// </summary>
		private static void restrict(double[,] uc, double[,] uf, int nc)
		{
			int nx = 2 * nc - 1;

			for (int j = 2, jj = 3; j < nc; j++, jj += 2)
				for (int i = 2, ii = 3; i < nc; i++, ii += 2)
					uc[i, j] = 0.5 * uf[ii, jj] + 0.125 * (
						uf[ii + 1, jj] + uf[ii - 1, jj] + uf[ii, jj + 1] + uf[ii, jj - 1]);

			for (int j = 1, jj = 1; j <= nc; j++, jj += 2)
			{
				uc[j, 1] = uf[jj, 1];
				uc[j, nc] = uf[jj, nx];
			}

			for (int i = 1, ii = 1; i <= nc; i++, ii += 2)
			{
				uc[1, i] = uf[1, ii];
				uc[nc, i] = uf[nx, ii];
			}
		}
		
		/// <summary>
		/// Bilinear interpolation: coarse values go to odd fine points, odd rows are filled along
		/// i, then even rows are averaged along j. For nf = 5, nc = 3.
		/// </summary>
		private static void dpsinit(double[,] uf, double[,] uc, int nf)
		{
			int nc = nf / 2 + 1;

			for (int jc = 1, jf = 1; jc <= nc; jc++, jf += 2)
			{
				for (int ic = 1; ic <= nc; ic++)
				{
					uf[2 * ic - 1, jf] = uc[ic, jc];
				}
			}

			for (int jf = 1; jf <= nf; jf += 2)
			{
				for (int i = 2; i < nf; i += 2)
				{
					uf[i, jf] = 0.5 * (uf[i + 1, jf] + uf[i - 1, jf]);
				}
			}

			for (int jf = 2; jf < nf; jf += 2)
			{
				for (int i = 1; i <= nf; i++)
				{
					uf[i, jf] = 0.5 * (uf[i, jf + 1] + uf[i, jf - 1]);
				}
			}
		}

		/// <summary>
		/// One red-black Gauss-Seidel sweep: the two passes update opposite checkerboard colours,
		/// each using the other colour's newest values; boundary points are never changed.
		/// </summary>
		private static void slvsml0(double[,] u, double[,] rhs, int ngrid)
		{
			double h = 1.0 / (ngrid - 1);
			double h2 = h * h;
			int isw = 1;
			
			for (int ipass = 1; ipass <= 2; ipass++)
			{
				int jsw = isw;

				for (int j = 2; j < ngrid; j++)
				{
					for (int i = jsw + 1; i < ngrid; i += 2)
					{
						u[i, j] = 0.25 * (u[i + 1, j] + u[i - 1, j] + u[i, j + 1] + u[i, j - 1] - h2 * rhs[i, j]);
					}

					jsw = 3 - jsw;
				}

				isw = 3 - isw;
			}
		}	

		/// <summary>
		/// Computes rhs minus the discrete Laplacian of u with spacing 1/(n-1), and zeroes the
		/// boundary so restriction sees no residual there.
		/// </summary>
		private static void resid(double[,] res, double[,] u, double[,] rhs, int n)
		{
			double h, h2i;
			
			h = 1.0 / (n - 1);
			h2i = 1.0 / (h * h);
			
			for (int j = 2; j < n; j++)
			{
				for (int i = 2; i < n; i++)
				{
					res[i, j] = -h2i * (
						u[i + 1, j] + u[i - 1, j] + u[i, j + 1] + u[i, j - 1] - 4 * u[i, j]) + rhs[i, j];
				}
			}
			
			for (int i = 1; i <= n; i++)
			{
				res[i, 1] = res[i, n] = res[1, i] = res[n, i] = 0.0;
			}
		}
		
		/// <summary>
		/// A 3x3 grid has one interior point with zero neighbours, so -4u/h^2 = rhs gives u = -h^2
		/// rhs/4 with h = 0.5.
		/// </summary>
		private static void rslv(double[,] uu, double[,] rhs)
		{
			double h = 0.5;
			zerof(uu, 3);
			uu[2, 2] = -h * h * rhs[2, 2] / 4.0;
		}

		#endregion
	}

	#region Public class: MultigridPoissonSolverIterationEventArgs

	/// <summary>
	/// Carries V-cycle progress to Iteration handlers; setting Cancel makes mglin return false.
	/// </summary>
	public sealed class MultigridPoissonSolverIterationEventArgs : System.ComponentModel.CancelEventArgs
	{
		#region Private fields

		private readonly long mProgressCovered;
		private readonly long mProgressTotal;
		
		#endregion

		#region Public properties
		
		public long ProgressCovered
		{
			get { return mProgressCovered; }
		}
		
		public long ProgressTotal
		{
			get { return mProgressTotal; }
		}
		
		#endregion

		#region Constructors
		
		public MultigridPoissonSolverIterationEventArgs(long progressCovered, long progressTotal)
		{
			Checks.CheckTrue(progressCovered >= 0);
			Checks.CheckTrue(progressTotal >= progressCovered);
			
			mProgressCovered = progressCovered;
			mProgressTotal = progressTotal;
		}
		
		#endregion
	}

	#endregion
}

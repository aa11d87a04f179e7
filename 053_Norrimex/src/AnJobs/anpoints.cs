using System;

namespace AnJobs
{
    //Punto 2d
    public class AnPoint2d
    {
        public double X;
        public double Y;

        //Costruttori

        //Costruttore di default
        public AnPoint2d()
        {
            X = 0;
            Y = 0;
        }

        //Costruttore parametrizzato
        public AnPoint2d(double dX, double dY)
        {
            X = dX;
            Y = dY;
        }

        /// <summary>
        /// Calcolo della distanza tra due punti in 2d
        /// </summary>
        public double Distance(AnPoint2d cP)
        {
            // This is the Euclidean distance in the plane. For example, (0,0) to (3,4) gives 5.
            return Math.Sqrt((X - cP.X) * (X - cP.X) + (Y - cP.Y) * (Y - cP.Y));
        }
    }

    //Punto 3d
    public class AnPoint3d
    {
        public double X;
        public double Y;
        public double Z;

        //Costruttori

        //Costruttore di default
        public AnPoint3d()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }

        //Costruttore parametrizzato
        public AnPoint3d(double dX, double dY, double dZ)
        {
            X = dX;
            Y = dY;
            Z = dZ;
        }

        //Costruttore parametrizzato
        public AnPoint3d(AnPoint3d cP)
        {
            X = cP.X;
            Y = cP.Y;
            Z = cP.Z;
        }

        //Restituisce il punto 2d
        public AnPoint2d Get2D()
        {
            // Z is dropped; X and Y are copied into a new, independent point.
            AnPoint2d cP = new AnPoint2d(X, Y);
            return cP;
        }

        //Azzeramento valori
        internal void Zero()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }

        //Calcolo della distanza 2d
        internal double Distance(AnPoint3d cP)
        {
            return Math.Sqrt((X - cP.X) * (X - cP.X) + (Y - cP.Y) * (Y - cP.Y));
        }
    }   
}

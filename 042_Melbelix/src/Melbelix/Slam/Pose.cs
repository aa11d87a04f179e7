namespace Melbelix.Slam;

/// <summary>Trasformazione rigida: rotazione 3x3 (righe R0x, R1x, R2x) e traslazione T.
/// Apply(p) = R·p + T; (a * b).Apply(p) = a.Apply(b.Apply(p)).</summary>
public readonly struct Pose
{
    public readonly double R00, R01, R02, R10, R11, R12, R20, R21, R22;
    public readonly double Tx, Ty, Tz;

    public Pose(double r00, double r01, double r02, double r10, double r11, double r12,
        double r20, double r21, double r22, double tx, double ty, double tz)
    {
        R00 = r00; R01 = r01; R02 = r02;
        R10 = r10; R11 = r11; R12 = r12;
        R20 = r20; R21 = r21; R22 = r22;
        Tx = tx; Ty = ty; Tz = tz;
    }

    public static Pose Identity { get; } = new(1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0);

    public Vec3 Translation => new(Tx, Ty, Tz);

    /// <summary>Trasformazione inversa: Rᵀ e −Rᵀ·T.</summary>
    public Pose Inverse => new(R00, R10, R20, R01, R11, R21, R02, R12, R22,
        -(R00 * Tx + R10 * Ty + R20 * Tz),
        -(R01 * Tx + R11 * Ty + R21 * Tz),
        -(R02 * Tx + R12 * Ty + R22 * Tz));

    public Vec3 Apply(Vec3 p)
    {
        var (x, y, z) = Apply(p.X, p.Y, p.Z);
        return new Vec3(x, y, z);
    }

    public (double x, double y, double z) Apply(double x, double y, double z)
        => (R00 * x + R01 * y + R02 * z + Tx,
            R10 * x + R11 * y + R12 * z + Ty,
            R20 * x + R21 * y + R22 * z + Tz);

    public static Pose operator *(Pose a, Pose b) => new(
        a.R00 * b.R00 + a.R01 * b.R10 + a.R02 * b.R20, a.R00 * b.R01 + a.R01 * b.R11 + a.R02 * b.R21, a.R00 * b.R02 + a.R01 * b.R12 + a.R02 * b.R22,
        a.R10 * b.R00 + a.R11 * b.R10 + a.R12 * b.R20, a.R10 * b.R01 + a.R11 * b.R11 + a.R12 * b.R21, a.R10 * b.R02 + a.R11 * b.R12 + a.R12 * b.R22,
        a.R20 * b.R00 + a.R21 * b.R10 + a.R22 * b.R20, a.R20 * b.R01 + a.R21 * b.R11 + a.R22 * b.R21, a.R20 * b.R02 + a.R21 * b.R12 + a.R22 * b.R22,
        a.R00 * b.Tx + a.R01 * b.Ty + a.R02 * b.Tz + a.Tx,
        a.R10 * b.Tx + a.R11 * b.Ty + a.R12 * b.Tz + a.Ty,
        a.R20 * b.Tx + a.R21 * b.Ty + a.R22 * b.Tz + a.Tz);

    /// <summary>Angolo (radianti) della rotazione relativa fra questa posa e <paramref name="other"/>;
    /// le traslazioni non contano.</summary>
    public double RotationAngleTo(Pose other)
    {
        // traccia di Rᵀ·R' = somma dei prodotti elemento per elemento
        double tr = R00 * other.R00 + R10 * other.R10 + R20 * other.R20
                  + R01 * other.R01 + R11 * other.R11 + R21 * other.R21
                  + R02 * other.R02 + R12 * other.R12 + R22 * other.R22;
        return Math.Acos(Math.Clamp((tr - 1) / 2, -1, 1));
    }

    /// <summary>Rotazione dal vettore di rotazione (asse × angolo, Rodrigues) e traslazione.</summary>
    public static Pose FromRotationVector(double rx, double ry, double rz, double tx, double ty, double tz)
    {
        double th = Math.Sqrt(rx * rx + ry * ry + rz * rz);
        if (th < 1e-12)
            return new(1, -rz, ry, rz, 1, -rx, -ry, rx, 1, tx, ty, tz);
        double kx = rx / th, ky = ry / th, kz = rz / th;
        double c = Math.Cos(th), s = Math.Sin(th), v = 1 - c;
        return new(
            c + kx * kx * v, kx * ky * v - kz * s, kx * kz * v + ky * s,
            ky * kx * v + kz * s, c + ky * ky * v, ky * kz * v - kx * s,
            kz * kx * v - ky * s, kz * ky * v + kx * s, c + kz * kz * v,
            tx, ty, tz);
    }

    /// <summary>Posa dal quaternione (w, x, y, z), normalizzato qui, e dalla traslazione.</summary>
    public static Pose FromQuaternion(double w, double x, double y, double z, double tx, double ty, double tz)
    {
        double n = Math.Sqrt(w * w + x * x + y * y + z * z);
        if (n < 1e-300) return new(1, 0, 0, 0, 1, 0, 0, 0, 1, tx, ty, tz);
        w /= n; x /= n; y /= n; z /= n;
        return new(
            1 - 2 * (y * y + z * z), 2 * (x * y - w * z), 2 * (x * z + w * y),
            2 * (x * y + w * z), 1 - 2 * (x * x + z * z), 2 * (y * z - w * x),
            2 * (x * z - w * y), 2 * (y * z + w * x), 1 - 2 * (x * x + y * y),
            tx, ty, tz);
    }

    /// <summary>Quaternione unitario (w, x, y, z) della rotazione.</summary>
    public (double W, double X, double Y, double Z) ToQuaternion()
    {
        double w, x, y, z;
        double tr = R00 + R11 + R22;
        if (tr > 0)
        {
            double s = Math.Sqrt(tr + 1) * 2;
            w = 0.25 * s; x = (R21 - R12) / s; y = (R02 - R20) / s; z = (R10 - R01) / s;
        }
        else if (R00 > R11 && R00 > R22)
        {
            double s = Math.Sqrt(1 + R00 - R11 - R22) * 2;
            w = (R21 - R12) / s; x = 0.25 * s; y = (R01 + R10) / s; z = (R02 + R20) / s;
        }
        else if (R11 > R22)
        {
            double s = Math.Sqrt(1 + R11 - R00 - R22) * 2;
            w = (R02 - R20) / s; x = (R01 + R10) / s; y = 0.25 * s; z = (R12 + R21) / s;
        }
        else
        {
            double s = Math.Sqrt(1 + R22 - R00 - R11) * 2;
            w = (R10 - R01) / s; x = (R02 + R20) / s; y = (R12 + R21) / s; z = 0.25 * s;
        }
        double n = Math.Sqrt(w * w + x * x + y * y + z * z);
        return (w / n, x / n, y / n, z / n);
    }
}

/*
 * Models a Z-up orbit camera as a target point plus a distance, a yaw and a pitch in degrees.
 * Position, view and projection are recomputed from these values on every read. Orbit, Pan, Zoom
 * and the preset views change only those values. ZoomExtents and SetupOrthoExport fit the camera
 * to a bounding box.
 */
using System;
using System.Numerics;

namespace IxriVo.Render;

/// <summary>
/// Orbit camera with full spherical rotation.
/// </summary>
public sealed class OrbitCamera
{
    private const float D2R = MathF.PI / 180f;
    /// <summary>
    /// Starts at -1 so that the first CycleSideView call selects index 0, the entry at yaw -90.
    /// </summary>
    private int _sideViewIndex = -1;
    private static readonly (string Name, float Yaw)[] SideViews =
    [
        ("Frontale", -90f), ("Destra", 0f), ("Posteriore", 90f), ("Sinistra", 180f)
    ];

    public Vector3 Target { get; set; } = Vector3.Zero;
    public float Distance { get; set; } = 50f;
    public float Yaw { get; set; } = -135f;
    public float Pitch { get; set; } = 30f;
    public float Fov { get; set; } = 45f;
    public float NearPlane { get; set; } = 0.1f;
    public float FarPlane { get; set; } = 10000f;
    public float AspectRatio { get; set; } = 1.6f;
    public bool IsOrtho { get; set; }
    public float OrthoWidth { get; set; } = 50f;

    /// <summary>
    /// Spherical offset from Target: with the defaults (Distance 50, Yaw -135, Pitch 30) the camera
    /// sits at about (-30.6, -30.6, 25) relative to Target.
    /// </summary>
    public Vector3 Position
    {
        get
        {
            float yaw = Yaw * D2R;
            float pitch = Pitch * D2R;
            float cosP = MathF.Cos(pitch);
            return Target + new Vector3(
                Distance * cosP * MathF.Cos(yaw),
                Distance * cosP * MathF.Sin(yaw),
                Distance * MathF.Sin(pitch));
        }
    }

    public Vector3 Forward => Vector3.Normalize(Target - Position);

    public Vector3 Up
    {
        get
        {
            float pitch = Pitch * D2R;
            // Above 1.5 rad (about 86 degrees) the view direction is nearly parallel to Z. A
            // horizontal up vector, pointing from the camera's side across the target, then
            // replaces UnitZ so that CreateLookAt stays well defined. The top and bottom presets
            // at 89 degrees use this branch.
            if (MathF.Abs(pitch) > 1.5f)
            {
                float yaw = Yaw * D2R;
                return new Vector3(-MathF.Cos(yaw), -MathF.Sin(yaw), 0) * MathF.Sign(pitch);
            }
            return Vector3.UnitZ;
        }
    }

    public Matrix4x4 ViewMatrix => Matrix4x4.CreateLookAt(Position, Target, Up);

    public Matrix4x4 ProjectionMatrix
    {
        get
        {
            if (IsOrtho)
            {
                float halfW = OrthoWidth * 0.5f;
                // Height follows from the aspect ratio: OrthoWidth 50 at 1.6 gives a view 50 wide
                // and 31.25 high.
                float halfH = halfW / AspectRatio;
                return Matrix4x4.CreateOrthographic(halfW * 2, halfH * 2, NearPlane, FarPlane);
            }
            return Matrix4x4.CreatePerspectiveFieldOfView(Fov * D2R, AspectRatio, NearPlane, FarPlane);
        }
    }

    public Matrix4x4 ViewProjection => ViewMatrix * ProjectionMatrix;

    public void Orbit(float dYaw, float dPitch)
    {
        Yaw += dYaw;
        // Yaw is unbounded, while pitch is clamped short of ±90 degrees so the camera never passes
        // over a pole.
        Pitch = Math.Clamp(Pitch + dPitch, -89.5f, 89.5f);
    }

    public void Pan(float dx, float dy)
    {
        var view = ViewMatrix;
        // The first two columns of a look-at matrix hold the camera's right and up axes in world
        // space.
        var right = new Vector3(view.M11, view.M21, view.M31);
        var up = new Vector3(view.M12, view.M22, view.M32);
        // Pan speed scales with view size: at Distance 50, a dx of 10 moves Target 1 unit.
        float scale = IsOrtho ? OrthoWidth * 0.001f : Distance * 0.002f;
        Target += right * (-dx * scale) + up * (dy * scale);
    }

    public void Zoom(float delta)
    {
        if (IsOrtho)
        {
            // Each unit of delta shrinks the value by 10%, so delta 1 multiplies it by 0.9 and
            // delta -1 by 1.1; the clamp keeps it positive once delta reaches 10 or more.
            OrthoWidth *= (1f - delta * 0.1f);
            OrthoWidth = Math.Clamp(OrthoWidth, 0.01f, 100000f);
        }
        else
        {
            Distance *= (1f - delta * 0.1f);
            Distance = Math.Clamp(Distance, 0.01f, 100000f);
        }
    }

    public void SetTopView() { Yaw = 0; Pitch = 89; }
    public void SetBottomView() { Yaw = 0; Pitch = -89; }
    public void SetFrontView() { Yaw = -90; Pitch = 0; }
    public void SetBackView() { Yaw = 90; Pitch = 0; }
    public void SetRightView() { Yaw = 0; Pitch = 0; }
    public void SetLeftView() { Yaw = 180; Pitch = 0; }
    public void SetIsoView() { Yaw = -135; Pitch = 30; }

    public string CycleSideView()
    {
        _sideViewIndex = (_sideViewIndex + 1) % SideViews.Length;
        var (name, yaw) = SideViews[_sideViewIndex];
        Yaw = yaw;
        Pitch = 0;
        return name;
    }

    public void ZoomExtents(Vector3 bboxMin, Vector3 bboxMax)
    {
        Target = (bboxMin + bboxMax) * 0.5f;
        float diagonal = Vector3.Distance(bboxMin, bboxMax) * 0.5f;
        if (diagonal < 0.001f) diagonal = 10f;
        // Fits the sphere around the box to the field of view: a 10-unit cube has a radius of
        // 8.66, which at Fov 45 gives a distance of 8.66 / 0.383 ≈ 22.6.
        Distance = diagonal / MathF.Sin(Fov * D2R * 0.5f);
        OrthoWidth = diagonal * 2.2f;
        NearPlane = Math.Max(0.01f, Distance * 0.001f);
        FarPlane = Distance * 100f;
    }

    public Vector3 Unproject(float screenX, float screenY, float depth, int viewWidth, int viewHeight)
    {
        // Pixels map to the -1..1 range with Y flipped, since screen Y grows downward; depth in
        // 0..1 is mapped to -1..1 as well.
        float nx = (2f * screenX / viewWidth) - 1f;
        float ny = 1f - (2f * screenY / viewHeight);
        float nz = 2f * depth - 1f;

        if (!Matrix4x4.Invert(ViewProjection, out var inv))
            return Target;

        var clip = Vector4.Transform(new Vector4(nx, ny, nz, 1f), inv);
        if (MathF.Abs(clip.W) < 1e-9f) return Target;
        return new Vector3(clip.X / clip.W, clip.Y / clip.W, clip.Z / clip.W);
    }

    public (float width, float height) SetupOrthoExport(Vector3 bboxMin, Vector3 bboxMax, int pixWidth, int pixHeight)
    {
        // Target is set first because the right and up axes below come from the view matrix built
        // from it.
        Target = (bboxMin + bboxMax) * 0.5f;
        var view = ViewMatrix;
        var right = new Vector3(view.M11, view.M21, view.M31);
        var up = new Vector3(view.M12, view.M22, view.M32);

        float minR = float.MaxValue, maxR = float.MinValue;
        float minU = float.MaxValue, maxU = float.MinValue;
        for (int i = 0; i < 8; i++)
        {
            // Bits 0, 1 and 2 of i pick min or max for X, Y and Z, covering all eight corners.
            var corner = new Vector3(
                (i & 1) == 0 ? bboxMin.X : bboxMax.X,
                (i & 2) == 0 ? bboxMin.Y : bboxMax.Y,
                (i & 4) == 0 ? bboxMin.Z : bboxMax.Z);
            var d = corner - Target;
            float r = Vector3.Dot(d, right), u = Vector3.Dot(d, up);
            minR = MathF.Min(minR, r); maxR = MathF.Max(maxR, r);
            minU = MathF.Min(minU, u); maxU = MathF.Max(maxU, u);
        }

        float worldW = maxR - minR, worldH = maxU - minU;
        float pixAr = (float)pixWidth / pixHeight;
        float outW, outH;
        // Fits the wider side with a 2% margin: a 20 by 10 extent in a 1000 by 1000 image gives
        // 20.4 by 20.4.
        if (worldW / MathF.Max(worldH, 0.001f) > pixAr)
        { outW = worldW * 1.02f; outH = outW / pixAr; }
        else
        { outH = worldH * 1.02f; outW = outH * pixAr; }

        OrthoWidth = outW;
        IsOrtho = true;
        AspectRatio = pixAr;
        NearPlane = 0.01f;
        FarPlane = Distance * 100f;
        return (outW, outH);
    }
}

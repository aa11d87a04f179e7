namespace Melbelix.SlamImport;

/// <summary>
/// Settings of one bag → LAS conversion (<see cref="SlamBagToLas.Convert"/>). Defaults apply when
/// a property is left unset.
/// </summary>
public sealed class ConversionOptions
{
    // ---- input ----
    /// <summary>Point-cloud topic; null = the first PointCloud2 topic, else the first Livox CustomMsg.</summary>
    public string? Topic { get; set; }
    /// <summary>Process only every n-th cloud message.</summary>
    public int FrameStep { get; set; } = 1;
    /// <summary>Stop after this many frames; 0 = all.</summary>
    public int MaxFrames { get; set; }
    /// <summary>Points nearer than this (m) are dropped.</summary>
    public double MinRange { get; set; }
    /// <summary>Points farther than this (m) are dropped; 0 = no limit.</summary>
    public double MaxRange { get; set; }

    // ---- trajectory ----
    /// <summary>Estimate the trajectory with the lidar odometry; otherwise <see cref="PoseProvider"/> gives the poses.</summary>
    public bool EstimateTrajectory { get; set; } = true;
    public IPoseProvider? PoseProvider { get; set; }
    public LidarOdometryOptions Odometry { get; set; } = new();
    /// <summary>Use the IMU gyro as rotation prior ('--no-imu-prior' turns it off).</summary>
    public bool UseImuPrior { get; set; } = true;
    /// <summary>Remove the rotation inside each frame with the gyro.</summary>
    public bool GyroUndistort { get; set; } = true;
    /// <summary>Place each point with the trajectory pose at its own time.</summary>
    public bool Deskew { get; set; } = true;
    /// <summary>Where in the scan period the frame pose is stored (0 = stamp, 0.5 = middle).</summary>
    public double DeskewPhase { get; set; } = 0.5;

    // ---- level ----
    /// <summary>Level the cloud on gravity; when false only the whole-trajectory correction applies.</summary>
    public bool AlignToGravity { get; set; } = true;
    public LevelMode Level { get; set; }
    /// <summary>Residual tilt (degrees) above which '--level hybrid' re-levels.</summary>
    public double LevelRefineThresholdDeg { get; set; } = 1.0;

    // ---- output ----
    /// <summary>Voxel edge (m): one point per voxel; 0 keeps every point.</summary>
    public double VoxelSize { get; set; } = 0.02;
    /// <summary>Average the points of a voxel and drop isolated points.</summary>
    public bool Denoise { get; set; }
    /// <summary>Fewest points in the 3x3x3 block of 10 cm cells for a point to be kept under <see cref="Denoise"/>.</summary>
    public int DenoiseMinNeighbours { get; set; } = 3;
    public double CoordinateScale { get; set; } = 0.001;
    /// <summary>LAS point format, 1 or 3 (with RGB).</summary>
    public byte LasPointFormat { get; set; } = 3;
    /// <summary>Multiplier from sensor intensity to the LAS 16-bit intensity.</summary>
    public double IntensityScale { get; set; } = 1.0;
    public string? TrajectoryCsvPath { get; set; }
    public string? DiagnosticsCsvPath { get; set; }
    public ColorizeOptions? Colorize { get; set; }
    public PhotoOptions? Photos { get; set; }

    // ---- feedback ----
    public Action<string>? Log { get; set; }
    public bool Verbose { get; set; }
    /// <summary>Progress per stage ("slam", "colour", "photos", "write"), fraction 0..1.</summary>
    public Action<string, double>? Progress { get; set; }
    public CancellationToken Cancel { get; set; }
}

/// <summary>IProgress that calls its action at once on the reporting thread.</summary>
public sealed class ActionProgress<T>(Action<T> action) : IProgress<T>
{
    public void Report(T value) => action(value);
}

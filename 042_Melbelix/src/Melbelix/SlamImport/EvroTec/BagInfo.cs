/*
 * Immutable summary of one bag: size, duration, point-cloud topic and frame count, IMU and image
 * presence, and per-topic details.
 */
using System.Collections.Generic;

namespace Melbelix.SlamImport.EvroTec;

public sealed record BagInfo(
    string Path,
    long SizeBytes,
    double DurationSec,
    CloudFormat Format,
    string? PointCloudTopic,
    int PointCloudFrames,
    bool HasImu,
    bool HasImages,
    IReadOnlyList<BagTopicInfo> Topics);

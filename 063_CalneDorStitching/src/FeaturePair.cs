using System;
using CalneDor.Core;
using CalneDor.Stitching;

/// <summary>
/// Pair of features, ordered by the sum of their gradients.
/// </summary>
internal sealed class FeaturePair : IComparable<FeaturePair>
{
    /// <summary>
    /// Interest point in the source image.
    /// </summary>
    private readonly Feature _featureSource;

    /// <summary>
    /// Interest point in the target image.
    /// </summary>
    private readonly Feature _featureTarget;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:FeaturePair"/> class.
    /// </summary>
    public FeaturePair(Feature featureSource, Feature featureTarget)
    {
        // Both features are required because ordering and hashing read them without null checks.
        Checks.CheckNotNull(featureSource);
        Checks.CheckNotNull(featureTarget);

        _featureSource = featureSource;
        _featureTarget = featureTarget;
    }

    /// <summary>
    /// Interest point in the source image.
    /// </summary>
    public Feature First
    {
        get { return _featureSource; }
    }

    /// <summary>
    /// Interest point in the target image.
    /// </summary>
    public Feature Second
    {
        get { return _featureTarget; }
    }

    /// <summary>
    /// Gets the sum of both gradients.
    /// </summary>
    private double Value
    {
        get
        {
            // The ordering key is the gradient sum, for example gradients 0.3 and 0.5 give 0.8.
            return _featureSource.Gradient + _featureTarget.Gradient;
        }
    }

    /// <summary>
    /// Compares <see cref="Value"/> of the current instance with that of other <see cref="T:FeaturePair" />.
    /// </summary>
    public int CompareTo(FeaturePair other)
    {
        Checks.CheckNotNull(other);

        // Pairs with equal gradient sums compare as equal even when their features differ.
        return Value.CompareTo(other.Value);
    }

    /// <summary>
    /// Gets the hash code of this instance.
    /// </summary>
    public override int GetHashCode()
    {
        // XOR makes the hash symmetric, so swapping source and target gives the same hash; Equals
        // is not overridden, so equality stays by reference.
        return _featureSource.GetHashCode() ^ _featureTarget.GetHashCode();
    }
}

/*
 * Wraps one tile picture and tracks where it lives through a small state machine. Load puts the
 * picture in GPU or processor memory and marks it Loaded. MarkDirty records that the loaded data
 * has changed. Evict moves the picture to the cache and then sets the state to Cached or Default,
 * depending on whether the cache file exists. Release disposes the picture and marks the tile
 * Disposed.
 */
using System;

using CalneDor.Base;
using CalneDor.Base.Pictures;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

internal sealed class PictureTile : ICloneable, IDisposable
{
    private TileState _state;
    private SpatialPicture _picture;

    public SpatialPicture Picture
    {
        get
        {
            return _picture;
        }
        set
        {
            Checks.CheckPicture(value, true);

            _picture = value;
        }
    }

    public TileState State
    {
        get
        {
            return _state;
        }
        private set
        {
            _state = value;
        }
    }

    public bool IsLoaded
    {
        get
        {
            // Both the clean and the dirty loaded states count as loaded.
            return State == TileState.Loaded || State == TileState.LoadedDirty;
        }
    }

    public PictureTile() : this(TileState.Default, null)
    {
    }

    private PictureTile(TileState state, SpatialPicture picture)
    {
        _state = state;
        _picture = picture;
    }

    public void Load(SpatialPictureProperties properties, ProcessingOptions processingOptions = null)
    {
        ThrowStateException();

        // A tile can't be loaded twice, so Load must come first or follow an Evict.
        if (IsLoaded)
            throw new InvalidOperationException(ResourceStrings.a(29064));

        // On the first load the tile builds its picture from the properties; later loads reuse
        // that picture.
        if (Picture == null)
            Picture = new SpatialPicture(properties, true, processingOptions);

        GpuProcessingInfo processingInfo;
        properties.GetProcessingInfo(ref processingOptions, out processingInfo);

        // The picture goes to the GPU or to processor memory, following the processing decision
        // for these properties.
        var il = processingInfo.UseGpu ? PictureLocation.Gpu : PictureLocation.Memory;

        Picture.Relocate(il, processingOptions, false);

        State = TileState.Loaded;
    }

    public void Evict(ProcessingOptions processingOptions = null)
    {
        ThrowStateException();

        if (!IsLoaded)
            throw new InvalidOperationException(ResourceStrings.a(29100));

        var dirty = State == TileState.LoadedDirty;

        // Relocate receives the dirty flag, so a tile that has changed since loading is treated
        // differently from an unchanged one.
        Picture.Relocate(PictureLocation.Cache, processingOptions, dirty);

        // The new state follows the disk: Cached if the cache file now exists, otherwise Default.
        State = System.IO.File.Exists(Picture.CachePath) ? TileState.Cached : TileState.Default;
    }

    public void MarkDirty()
    {
        ThrowStateException();

        if (!IsLoaded)
            throw new InvalidOperationException(ResourceStrings.a(28994));

        State = TileState.LoadedDirty;
    }

    private void ThrowStateException()
    {
        if (State == TileState.Disposed)
            throw new ObjectDisposedException(GetType().Name);
    }

    public object CloneTile(ProcessingOptions processingOptions)
    {
        SpatialPicture p;

        if (Picture != null)
            p = (SpatialPicture)(Picture.Clone(processingOptions));
        else
            p = null;

        // The copy keeps the same state, even Disposed, and holds a cloned picture or none.
        return new PictureTile(State, p);
    }

    public object Clone()
    {
        return CloneTile(null);
    }

    public void Release(ProcessingOptions processingOptions)
    {
        ThrowStateException();

        if (Picture != null)
            Picture.Dispose(processingOptions);

        // After this, Load, Evict, MarkDirty and Release all throw ObjectDisposedException.
        State = TileState.Disposed;
    }

    public void Dispose()
    {
        Release(null);
    }
}

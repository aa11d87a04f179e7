using System;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Свойства изображения, контекстный домен которого есть развёртка плиток.
    /// </summary>
    public sealed class TiledPictureProperties : PictureProperties
    {
        /// <summary>
        /// Представляет значение <see cref="MaximumLoadedTiles"/>, принимаемое по умолчанию.
        /// </summary>
        public const Int32 DefaultMaximumLoadedTiles = 10;

        /// <summary>
        /// Представляет значения <see cref="TileWidth"/> и <see cref="TileHeight"/>, принимаемое по умолчанию.
        /// </summary>
        public const Int32 DefaultTileSize = 256;

        /// <summary>
        /// Представляет минимально допустимое значение <see cref="TileWidth"/> и <see cref="TileHeight"/>.
        /// </summary>
        public const Int32 MinimumTileSize = 64;

        #region Свойства предопределённых установок

        /// <summary>
        /// Preset keys for the tile settings; they are separate from the base CachePath key.
        /// </summary>
        private const String cacheDirectoryProperty = "CacheDirectory";
        private const String maximumLoadedTilesProperty = "MaximumLoadedTiles";
        private const String tileHeightProperty = "TileHeight";
        private const String tileWidthProperty = "TileWidth";

        #endregion

        private String cacheDirectory;
        private Int32 maximumLoadedTiles;
        private Int32 tileHeight;
        private Int32 tileWidth;

        /// <summary>
        /// Возвращает область изображения, равную <see cref="PictureDomain.Tiled"/>.
        /// </summary>
        public override PictureDomain Domain
        {
            get { return PictureDomain.Tiled; }
        }

        /// <summary>
        /// Возвращает или устанавливает путь к каталогу, в котором кэшируются плитки.
        /// </summary>
        public String CacheDirectory
        {
            get { return cacheDirectory; }
            set
            {
                // Same rule as CachePath: empty or null skips validation and is stored as an empty
                // string.
                if (!String.IsNullOrEmpty(value)) Checks.CheckPath(value);
                cacheDirectory = value ?? String.Empty;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает максимальное количество загруженных плиток.
        /// </summary>
        /// <value>
        /// Число плиток для загрузки, которое должно быть больше нуля. Значение по умолчанию равно <see cref="DefaultMaximumLoadedTiles"/>.
        /// </value>
        public Int32 MaximumLoadedTiles
        {
            get { return maximumLoadedTiles; }
            set
            {
                Checks.CheckTrue(value > 0);
                maximumLoadedTiles = value;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает высоту плитки.
        /// </summary>
        /// <value>
        /// Высота плитки, которая должна быть не меньше <see cref="MinimumTileSize"/>. Значение по умолчанию равно <see cref="DefaultTileSize"/>.
        /// </value>
        public Int32 TileHeight
        {
            get { return tileHeight; }
            set
            {
                // Tiles smaller than 64 pixels on a side are rejected.
                Checks.CheckTrue(value >= MinimumTileSize);
                tileHeight = value;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает ширину плитки.
        /// </summary>
        /// <value>
        /// Ширина плитки, которая должна быть не меньше <see cref="MinimumTileSize"/>. Значение по умолчанию равно <see cref="DefaultTileSize"/>.
        /// </value>
        public Int32 TileWidth
        {
            get { return tileWidth; }
            set
            {
                Checks.CheckTrue(value >= MinimumTileSize);
                tileWidth = value;
            }
        }

        /// <summary>
        /// Создаёт новый экземпляр класса <see cref="TiledPictureProperties"/>.
        /// </summary>
        /// <param name="properties">Свойства, из которых заполняются значения свойств текущих данных. Если <see langword="null"/>, свойства инициализируются значениями по умолчанию.</param>
        public TiledPictureProperties(PictureProperties properties = null) : base(properties) { }

        /// <summary>
        /// Создаёт новый экземпляр класса <see cref="TiledPictureProperties"/> со значениями свойств по умолчанию.
        /// </summary>
        public TiledPictureProperties() : base(null) { }

        /// <summary>
        /// Создаёт свойства плиточного изображения с установкой указанных свойств пространственного изображения.
        /// </summary>
        /// <param name="properties">Свойства пространственного изображения.</param>
        internal static TiledPictureProperties FromSpatial(SpatialPictureProperties properties)
        {
            var result = new TiledPictureProperties();
            // Tile keys missing from a spatial preset leave those fields untouched by
            // SetPresetProperties.
            result.SetPreset(properties.CurrentPreset);
            return result;
        }

        /// <summary>
        /// При переопределении в дочерних классах получает описывающие свойства всех значений.
        /// </summary>
        /// <param name="properties">Коллекция, элементы которой обеспечивают установку параметров всех значений.</param>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetCurrentPresetProperties(ref properties);

            properties.Add(cacheDirectoryProperty, CacheDirectory);
            properties.Add(maximumLoadedTilesProperty, MaximumLoadedTiles.ToXmlString());
            properties.Add(tileHeightProperty, TileHeight.ToXmlString());
            properties.Add(tileWidthProperty, TileWidth.ToXmlString());
        }

        /// <summary>
        /// При переопределении в дочерних классах получает описывающие свойства всех значений по умолчанию.
        /// </summary>
        /// <param name="properties">Коллекция типа <see cref="PresetPropertyCollection"/>, элементы которой обеспечивают установку параметров всех значкний по умолчанию.</param>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetDefaultPresetProperties(ref properties);

            properties.Add(cacheDirectoryProperty, String.Empty);
            properties.Add(maximumLoadedTilesProperty, DefaultMaximumLoadedTiles.ToXmlString());
            properties.Add(tileHeightProperty, DefaultTileSize.ToXmlString());
            properties.Add(tileWidthProperty, DefaultTileSize.ToXmlString());
        }

        /// <summary>
        /// При переопределении в дочерних классах устанавливает все имеющиеся свойства, описания которых содержатся в <paramref name="properties"/>.
        /// </summary>
        /// <param name="properties">Коллекция пар ключ-значение, реализующая установку.</param>
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            base.SetPresetProperties(properties);

            // Each tile key is optional so a preset without tile settings, such as a spatial one,
            // still loads; present values still pass the setters' checks.
            if (properties.ContainsKey(cacheDirectoryProperty)) CacheDirectory = properties.GetValue(cacheDirectoryProperty);
            if (properties.ContainsKey(maximumLoadedTilesProperty)) MaximumLoadedTiles = properties.GetValue(maximumLoadedTilesProperty).ToInt32();
            if (properties.ContainsKey(tileHeightProperty)) TileHeight = properties.GetValue(tileHeightProperty).ToInt32();
            if (properties.ContainsKey(tileWidthProperty)) TileWidth = properties.GetValue(tileWidthProperty).ToInt32();
        }
    }
}

using System;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Свойства изображения, контекстный домен которого есть градиент.
    /// </summary>
    public sealed class GradientPictureProperties : PictureProperties
    {
        #region Предопределённые значения

        /// <summary>
        /// Представляет значение <see cref="Format"/>, принимаемое по умолчанию.
        /// </summary>
        private const GradientFormat DefaultFormat = GradientFormat.Divergence;

        #endregion

        #region Свойства предопределённых установок

        /// <summary>
        /// Preset key for Format; the name must stay the same for saved presets to read back.
        /// </summary>
        private const String formatProperty = "Format";

        #endregion

        private GradientFormat format;

        /// <summary>
        /// Возвращает область изображения, равную <see cref="PictureDomain.Gradient"/>.
        /// </summary>
        public override PictureDomain Domain
        {
            get { return PictureDomain.Gradient; }
        }

        /// <summary>
        /// Возвращает фактическое число каналов, образующих градиентное изображение.
        /// </summary>
        public override Int32 ActualPlanes
        {
            // A vector gradient holds two channels per plane, so 3 planes give 6 actual planes;
            // other formats keep Planes.
            get { return format == GradientFormat.Vector ? Planes * 2 : Planes; }
        }

        /// <summary>
        /// Возвращает или устанавливает формат градиента.
        /// </summary>
        public GradientFormat Format
        {
            get { return format; }
            set { format = value; }
        }

        /// <summary>
        /// Создаёт новый экземпляр класса <see cref="GradientPictureProperties"/>.
        /// </summary>
        /// <param name="properties">Свойства, из которых заполняются значения свойств текущих данных. Если <see langword="null"/>, свойства инициализируются значениями по умолчанию.</param>
        public GradientPictureProperties(PictureProperties properties) : base(properties) { }

        /// <summary>
        /// Создаёт новый экземпляр класса <see cref="GradientPictureProperties"/>.
        /// </summary>
        public GradientPictureProperties() : base() { }

        /// <summary>
        /// Создаёт свойства градиентного изображения с установкой указанных свойств пространственного изображения.
        /// </summary>
        /// <param name="properties">Свойства пространственного изображения.</param>
        internal static GradientPictureProperties FromSpatial(SpatialPictureProperties properties)
        {
            // Copying the spatial preset leaves Format absent, so it keeps its field's default
            // value instead of going through the preset.
            var result = new GradientPictureProperties();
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
            properties.Add(formatProperty, format.ToString());
        }

        /// <summary>
        /// При переопределении в дочерних классах получает описывающие свойства всех значений по умолчанию.
        /// </summary>
        /// <param name="properties">Коллекция, элементы которой обеспечивают установку параметров всех значений по умолчанию.</param>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetDefaultPresetProperties(ref properties);
            properties.Add(formatProperty, DefaultFormat.ToString());
        }

        /// <summary>
        /// При переопределении в дочерних классах устанавливает все имеющиеся свойства, описания которых содержатся в <paramref name="properties"/>.
        /// </summary>
        /// <param name="properties">Коллекция пар ключ-значение, реализующая установку.</param>
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            base.SetPresetProperties(properties);
            // Format is optional in a preset so spatial presets still load; the field is set
            // directly because Format needs no validation.
            if (properties.ContainsKey(formatProperty)) format = properties.GetValue(formatProperty).ToEnum<GradientFormat>();
        }
    }
}

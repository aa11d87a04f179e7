namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Свойства изображения, контекстный домен которого есть пространство.
    /// </summary>
    public sealed class SpatialPictureProperties : PictureProperties
    {
        /// <summary>
        /// Возвращает область изображения, равную <see cref="PictureDomain.Spatial"/>.
        /// </summary>
        public override PictureDomain Domain
        {
            // Has no preset keys beyond the base ones, so it is the common form through which
            // Convert passes.
            get { return PictureDomain.Spatial; }
        }

        /// <summary>
        /// Создаёт новый экземпляр класса <see cref="SpatialPictureProperties"/>.
        /// </summary>
        /// <param name="properties">Свойства, из которых заполняются значения свойств текущих данных. Если <see langword="null"/>, свойства инициализируются значениями по умолчанию.</param>
        public SpatialPictureProperties(PictureProperties properties = null) : base(properties) { }

        /// <summary>
        /// Создаёт новый экземпляр класса <see cref="SpatialPictureProperties"/> со значениями свойств по умолчанию.
        /// </summary>
        public SpatialPictureProperties() : base(null) { }
    }
}

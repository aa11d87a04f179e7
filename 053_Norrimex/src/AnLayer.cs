namespace Norrimex
{
    /// <summary>
    /// Un layer del disegno come lo mostra la palette dei layer: nome, identificativo e se è il
    /// layer corrente (il layer del motore è AnJobs.AnLayer).
    /// </summary>
    public partial class AnLayer
    {
        public string Name { get; set; }
        public long Id { get; set; }
        public bool IsCorrente { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

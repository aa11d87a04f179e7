namespace ZenriTra.Class.InfraPro
{
    /// <summary>
    /// Notifica (messaggio) che la finestra delle immagini manda al chiamante.
    /// </summary>
    public delegate void MyCallbackDelegate(string message);
}

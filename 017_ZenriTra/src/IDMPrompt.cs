namespace ZenriTra
{
    //Esiti delle richieste all'utente di AnpPromptMng (SelectEntities, SelectPoint...): 0 riuscita, maggiore di 0 annullata o errore
    public static class IDMPrompt
    {
        public const int OK = 0;
        public const int CANCEL = 1;
        public const int ERROR = 2;
    }
}

-- Tabelle di echo.db lette da EchoMaterialCatalogDriver (sola lettura).
-- echo.db e' il database del fornitore, messo accanto al DWG: qui solo lo schema, senza dati.
-- "pareti" e "paretiAcu" sono collegate per rowid.
CREATE TABLE IF NOT EXISTS pareti (
    descr     TEXT NULL,
    spess     REAL NULL,
    massaSup  REAL NULL,
    ditta     TEXT NULL,
    cert      TEXT NULL
);
CREATE TABLE IF NOT EXISTS paretiAcu (
    Rw   REAL NULL,
    Lnw  REAL NULL
);

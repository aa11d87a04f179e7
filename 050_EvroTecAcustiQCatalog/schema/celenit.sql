-- Tabelle di celenitdbacu.db lette da CelenitMaterialCatalogDriver (sola lettura).
-- celenitdbacu.db e' il database del fornitore, messo accanto al DWG: qui solo lo schema, senza dati.
-- "paretiMat" elenca gli strati di ciascuna parete (ID di "pareti"), nell'ordine di "nr".
CREATE TABLE IF NOT EXISTS pareti (
    ID     REAL NOT NULL,
    descr  TEXT NULL,
    Rw     REAL NULL
);
CREATE TABLE IF NOT EXISTS paretiMat (
    ID     REAL NOT NULL,
    nr     INTEGER NOT NULL,
    descr  TEXT NULL,
    spess  REAL NULL,
    rho    REAL NULL
);

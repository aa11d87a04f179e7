-- The system database of 019_DorbeVan (Databases/database.db3 beside the plug-in), in its plainest working form:
-- the system tables the plug-in reads (users, typologies of the categories, extra values), empty. The build makes
-- the database from this file (DorbeVan.csproj, target MakeSystemDatabase); the category-structure export
-- (SgSQLSupport.ExportDB, on closing "Elenco Categorie") backs it up and writes the categories of the linked
-- database over it.
CREATE TABLE TblUsers (TblUsers_nID INTEGER PRIMARY KEY AUTOINCREMENT, TblUsers_csUsername VARCHAR(50), TblUsers_csPassword VARCHAR(100), TblUsers_nGrade INT);
CREATE TABLE TblTipologia (TblTipologia_nID INTEGER PRIMARY KEY AUTOINCREMENT, TblTipologia_csName VARCHAR(500), TblTipologia_csDescr VARCHAR(500), TblTipologia_csTblName VARCHAR(5000), TblTipologia_csPathImg VARCHAR(500), TblTipologia_cDataImg BLOB, TblTipologia_csPathBlock VARCHAR(500), TblTipologia_cDataBlock BLOB);
CREATE TABLE TblValues (TblValues_csTableName VARCHAR(100), TblValues_csFieldName VARCHAR(200), TblValues_csValue VARCHAR(500));

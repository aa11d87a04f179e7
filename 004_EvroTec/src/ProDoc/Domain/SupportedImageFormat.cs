namespace EvroTec.ProDoc.Domain;

/// <summary>Formato de imagem suportado para intenções do ProDoc.</summary>
public sealed record SupportedImageFormat(
    string Name,
    string ContentType,
    string Extension,
    IReadOnlyList<string> FileExtensions);

/// <summary>Metadados de ficheiro de imagem já validados no contrato comum.</summary>
public sealed record ImageFileInfo(
    SupportedImageFormat Format,
    int PixelWidth,
    int PixelHeight);

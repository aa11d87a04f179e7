/*
 * Builds a Word report for a boundary re-establishment case by creating a package at the given
 * path and appending the sections, in fixed order, to a single body. Genera reads the case,
 * decides which sections are written, and asks small helpers for ready-made paragraphs, bordered
 * tables or an inline picture. Only the picture helper touches the package itself: it adds an
 * image part to the main part and uses that part's relationship id inside the drawing. Nothing is
 * kept between calls, and every element is built fresh for each report.
 */
using GallaTra.Core.Enums;
using GallaTra.Core.Integrazione;
using GallaTra.Core.Models;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace GallaTra.Data.Export;

/// <summary>
/// REQ-22, REQ-31: genera la relazione tecnica in formato .docx, completa di rapporto
/// di calcolo (parametri, scarti, punti inclusi/esclusi), carta planimetrica allegata e
/// coordinate dei picchetti in sistema UTM o locale.
/// </summary>
public static class RelazioneTecnicaDocxGenerator
{
    /// <param name="percorsoImmagineEstratto">
    /// Opzionale (REQ-31): percorso di un PNG pre-renderizzato dell'area di lavoro
    /// (rettangolo blu + particelle proposte rosse), incorporato come allegato
    /// planimetrico. Se <c>null</c> o inesistente, l'allegato non viene prodotto.
    /// </param>
    public static void Genera(string percorsoFile, CasoRiconfinamento caso, string? percorsoImmagineEstratto = null)
    {
        // Disposing the package at the end of the method flushes and closes the file, so every
        // append must happen before it goes out of scope.
        using var documento = WordprocessingDocument.Create(percorsoFile, WordprocessingDocumentType.Document);
        var mainPart = documento.AddMainDocumentPart();
        mainPart.Document = new Document();
        // Every later section is appended to this one body, so the order of the AppendChild calls
        // below is the order of the sections in the output.
        var body = mainPart.Document.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.Body());

        body.AppendChild(Titolo("RELAZIONE TECNICA DI RICONFINAMENTO"));
        // An empty or whitespace-only client or parcel field prints as a placeholder instead of a
        // blank value, while the date line is always written.
        body.AppendChild(Paragrafo($"Committente: {(string.IsNullOrWhiteSpace(caso.Committente) ? "da completare" : caso.Committente)}"));
        body.AppendChild(Paragrafo($"Particelle interessate: {(string.IsNullOrWhiteSpace(caso.Particelle) ? "da completare" : caso.Particelle)}"));
        body.AppendChild(Paragrafo($"Data: {caso.DataLavorazione:dd/MM/yyyy}"));
        // The technician line is the only header line that is left out entirely when empty.
        if (!string.IsNullOrWhiteSpace(caso.TecnicoIncaricato))
            body.AppendChild(Paragrafo($"Tecnico incaricato: {caso.TecnicoIncaricato}"));

        body.AppendChild(Titolo2("1. Fonte dei dati storici utilizzata"));
        // The source paragraph depends only on the case type, so a fallback case still describes
        // its declared type here and the note below adds the correction.
        body.AppendChild(Paragrafo(DescrizioneFonte(caso.Tipo)));

        // The same fallback flag also switches the method text in section 2.
        if (caso.CadutoAFallbackImpianto)
        {
            body.AppendChild(Paragrafo(
                "Nota: il frazionamento ante-1988 individuato non è risultato utilizzabile (caposaldo non più esistente " +
                "o misure non disponibili); si è pertanto proceduto alla ricostruzione dalla mappa d'impianto, come " +
                "previsto dalla gerarchia delle fonti in assenza di elementi più affidabili."));
        }

        body.AppendChild(Titolo2("2. Metodo di ricostruzione"));
        // Direct application of measures is described only for the earlier-survey type without
        // fallback; every other combination, including a fallback from that type, is described as
        // a four-parameter Helmert fit.
        bool diretta = caso.Tipo == TipoRiconfinamento.FrazionamentoAnte1988 && !caso.CadutoAFallbackImpianto;
        body.AppendChild(Paragrafo(diretta
            ? "Applicazione diretta delle misure lineari riportate nello schema del frazionamento storico, a partire dal caposaldo confermato esistente sul terreno."
            : "Rototraslazione conforme (Helmert, 4 parametri: scala, rotazione, traslazione X/Y) calcolata ai " +
              "minimi quadrati sui punti comuni tra il dataset storico e il rilievo attuale."));

        // Sections 3 and 4 need a solved transformation: with no result, or one flagged
        // indeterminate, both are skipped and the numbering jumps to 5.
        if (caso.UltimoRisultato is { Indeterminato: false } esito)
        {
            body.AppendChild(Titolo2("3. Parametri della trasformazione"));
            var p = esito.Parametri;
            // Precision is fixed per value: three decimals for metres, six for scale and four for
            // the angle, e.g. a scale of 1.0000234 prints as 1.000023.
            body.AppendChild(Paragrafo(
                $"Traslazione: Tx = {p.Tx:0.000} m, Ty = {p.Ty:0.000} m — " +
                $"Scala: {p.Scala:0.000000} — Rotazione: {p.RotazioneGradiSessagesimali:0.0000}° — " +
                $"σ₀ = {esito.Sigma0:0.000} m — Punti usati: {esito.NumeroPuntiUsati}"));

            body.AppendChild(Titolo2("4. Punti comuni: scarti e inclusione nel calcolo"));
            // The common points are passed only so the table can look up reliability codes; the
            // residual rows themselves come from the result.
            body.AppendChild(TabellaScarti(esito, caso.PuntiComuni));
        }

        // REQ-30: il motivo di esclusione di ciascun punto viene esportato anche in
        // sezione dedicata, leggibile senza incrociarlo con la tabella degli scarti.
        var puntiEsclusi = caso.PuntiComuni.Where(p => !p.Incluso).ToList();
        // Unlike sections 3, 4, 6 and 7, this section is always written, so the report states
        // explicitly when no point was excluded.
        body.AppendChild(Titolo2("5. Punti esclusi e motivazione"));
        if (puntiEsclusi.Count > 0)
        {
            foreach (var q in puntiEsclusi)
            {
                // A null reason is replaced by a fixed sentence, and the id shown is that of the
                // pair's historical point.
                body.AppendChild(Paragrafo($"• {q.Storico.Id}: {q.MotivoEsclusione ?? "escluso dall'operatore senza motivazione indicata."}"));
            }
        }
        else
        {
            body.AppendChild(Paragrafo("Nessun punto è stato escluso dal calcolo."));
        }

        // Without stakes the whole section, including the coordinate-system line, is left out.
        if (caso.Picchetti.Count > 0)
        {
            body.AppendChild(Titolo2("6. Punti da tracciare"));
            // The coordinate system is decided while the rows are built, so its label is returned
            // with the table and printed before it.
            var (tabella, sistema) = TabellaPicchetti(caso.Picchetti);
            body.AppendChild(Paragrafo($"Coordinate in sistema {sistema}."));
            body.AppendChild(tabella);
        }

        // REQ-31: planimetria di inquadramento (estratto del disegno nell'area di
        // lavoro, con rettangolo e particelle evidenziati), inserita solo se esiste su disco.
        if (!string.IsNullOrWhiteSpace(percorsoImmagineEstratto) && File.Exists(percorsoImmagineEstratto))
        {
            body.AppendChild(Titolo2("7. Inquadramento planimetrico"));
            body.AppendChild(Paragrafo("Estratto del disegno nell'area interessata dal rilievo, con la porzione di mappa di riferimento."));
            // The PNG bytes are fed into the package here, so the report does not depend on the
            // source file after saving.
            body.AppendChild(ImmagineInquadramento(mainPart, percorsoImmagineEstratto));
        }

        // The closing section is fixed text and appears whichever optional sections were written.
        body.AppendChild(Titolo2("8. Esito"));
        body.AppendChild(Paragrafo(
            "Il confine è stato ripristinato come da elaborazione allegata, nel rispetto della gerarchia delle fonti " +
            "e con evidenza degli scarti residui riportati sopra. La presente relazione, unitamente agli allegati " +
            "grafici, documenta il procedimento seguito ai sensi della normativa catastale vigente."));

        mainPart.Document.Save();
    }

    /// <summary>
    /// Any value outside the three listed types falls to the default text instead of throwing.
    /// </summary>
    private static string DescrizioneFonte(TipoRiconfinamento tipo) => tipo switch
    {
        TipoRiconfinamento.FrazionamentoPost1988 =>
            "Frazionamento successivo al 1988 (Circolare n. 2/1988 e D.D. 19/01/1988): libretto delle misure " +
            "riferito alla maglia dei Punti Fiduciali.",
        TipoRiconfinamento.FrazionamentoAnte1988 =>
            "Frazionamento antecedente al 1988 (D.P.R. 650/1972): misure riferite a un caposaldo locale " +
            "individuato sullo schema originale.",
        TipoRiconfinamento.MappaImpianto =>
            "Mappa/triangolazione d'impianto catastale, in assenza di frazionamenti successivi utilizzabili.",
        _ => "Non specificata.",
    };

    // --- helper OOXML ---------------------------------------------------

    private static Paragraph Titolo(string testo) => new(
        new ParagraphProperties(new ParagraphStyleId { Val = "Title" }),
        new Run(new RunProperties(new DocumentFormat.OpenXml.Wordprocessing.Bold()), new Text(testo)));

    /// <summary>
    /// Second-level headings use direct formatting instead of a named style: spacing is in
    /// twentieths of a point (12 pt before, 6 pt after) and size in half-points, so 26 gives 13 pt.
    /// </summary>
    private static Paragraph Titolo2(string testo) => new(
        new ParagraphProperties(new SpacingBetweenLines { Before = "240", After = "120" }),
        new Run(new RunProperties(new DocumentFormat.OpenXml.Wordprocessing.Bold(), new FontSize { Val = "26" }), new Text(testo)));

    /// <summary>
    /// One run with no properties, so the text takes the document's default formatting.
    /// </summary>
    private static Paragraph Paragrafo(string testo) => new(new Run(new Text(testo)));

    private static Table TabellaScarti(RisultatoRototraslazione esito, IReadOnlyList<PuntoComune> puntiComuni)
    {
        var tabella = new Table();
        // Border size is in eighths of a point, so 4 draws half-point single lines around the
        // table and between every row and column.
        tabella.AppendChild(new TableProperties(new TableBorders(
            new TopBorder { Val = BorderValues.Single, Size = 4 },
            new BottomBorder { Val = BorderValues.Single, Size = 4 },
            new LeftBorder { Val = BorderValues.Single, Size = 4 },
            new RightBorder { Val = BorderValues.Single, Size = 4 },
            new InsideHorizontalBorder { Val = BorderValues.Single, Size = 4 },
            new InsideVerticalBorder { Val = BorderValues.Single, Size = 4 })));

        // The reliability column is added for the whole table as soon as any common point carries
        // a code, so the header and every row have the same number of cells.
        bool mostraAttendibilita = puntiComuni.Any(p => p.Storico.CodiceAttendibilita.HasValue);
        tabella.AppendChild(mostraAttendibilita
            ? RigaTabella("Punto", "Dx (m)", "Dy (m)", "Scarto (m)", "Incluso", "Attendibilità")
            : RigaTabella("Punto", "Dx (m)", "Dy (m)", "Scarto (m)", "Incluso"));
        // Rows follow the order of the residuals in the result, not that of the common points; a
        // common point with no residual gets no row.
        foreach (var s in esito.Scarti)
        {
            if (!mostraAttendibilita)
            {
                // ToString uses the current culture, so the decimal separator follows the machine
                // settings; the included flag comes from the residual, not from the common point.
                tabella.AppendChild(RigaTabella(s.IdPunto, s.Dx.ToString("0.000"), s.Dy.ToString("0.000"),
                    s.ScartoPlanimetrico.ToString("0.000"), s.Incluso ? "Sì" : "No — escluso"));
                continue;
            }

            // REQ-30: mostra il codice di attendibilità del punto storico corrispondente, se presente.
            int? attendibilita = puntiComuni.FirstOrDefault(p => p.Storico.Id == s.IdPunto)?.Storico.CodiceAttendibilita;
            // The code is found by matching the historical id with the residual's IdPunto; when no
            // pair matches, or the match has no code, the cell shows a dash.
            tabella.AppendChild(RigaTabella(s.IdPunto, s.Dx.ToString("0.000"), s.Dy.ToString("0.000"),
                s.ScartoPlanimetrico.ToString("0.000"), s.Incluso ? "Sì" : "No — escluso",
                attendibilita?.ToString() ?? "—"));
        }
        return tabella;
    }

    /// <summary>
    /// REQ-21/21-bis: tabella a 4 colonne (senza scarto, che qui non è significativo).
    /// Se è disponibile un convertitore di coordinate esterno, i picchetti sono
    /// riportati in UTM (Est-Nord); altrimenti la tabella riporta esplicitamente le
    /// coordinate locali del disegno come fallback.
    /// </summary>
    private static (Table Tabella, string Sistema) TabellaPicchetti(IReadOnlyList<PuntoStorico> picchetti)
    {
        string sistema;
        IReadOnlyList<(string Id, double X, double Y, double? Z)> righe;

        // The converter is a nullable delegate: when set, all stakes go through it in one call and
        // UTM is reported, otherwise the drawing coordinates are used unchanged.
        if (ConvertitoreCoordinateEsterno.Converti is not null)
        {
            var daConvertire = picchetti.Select(p => new PuntoDaConvertire { Id = p.Id, X = p.X, Y = p.Y, Quota = p.Z }).ToList();
            var convertiti = ConvertitoreCoordinateEsterno.Converti(daConvertire, SistemaCoordinateEsportazione.Utm);
            sistema = "UTM";
            // Ids and heights are read back from the converter's output, so the rows follow what
            // it returns; Coordinata1 fills the first coordinate column and Coordinata2 the
            // second.
            righe = convertiti.Select(p => (p.Id, p.Coordinata1, p.Coordinata2, p.Quota)).ToList();
        }
        else
        {
            sistema = "locale (sistema del disegno) — conversione UTM non disponibile in questa sessione";
            righe = picchetti.Select(p => (p.Id, p.X, p.Y, (double?)p.Z)).ToList();
        }

        var tabella = new Table();
        tabella.AppendChild(new TableProperties(new TableBorders(
            new TopBorder { Val = BorderValues.Single, Size = 4 },
            new BottomBorder { Val = BorderValues.Single, Size = 4 },
            new LeftBorder { Val = BorderValues.Single, Size = 4 },
            new RightBorder { Val = BorderValues.Single, Size = 4 },
            new InsideHorizontalBorder { Val = BorderValues.Single, Size = 4 },
            new InsideVerticalBorder { Val = BorderValues.Single, Size = 4 })));

        // Headers are chosen by comparing with the exact label assigned above, so the two strings
        // must stay identical.
        bool utm = sistema == "UTM";
        tabella.AppendChild(RigaTabella("Punto", utm ? "Est UTM (m)" : "X", utm ? "Nord UTM (m)" : "Y", "Quota (m)"));
        foreach (var (id, x, y, z) in righe)
        {
            // A missing height prints as a dash; coordinates are rounded to three decimals, e.g.
            // 512345.6789 becomes 512345.679.
            tabella.AppendChild(RigaTabella(id, x.ToString("0.000"), y.ToString("0.000"), z?.ToString("0.000") ?? "—"));
        }

        return (tabella, sistema);
    }

    /// <summary>
    /// Each string becomes one cell holding a single paragraph; no widths are set, so column layout
    /// is left to the word processor.
    /// </summary>
    private static TableRow RigaTabella(params string[] celle)
    {
        var riga = new TableRow();
        foreach (var c in celle)
            riga.AppendChild(new TableCell(new Paragraph(new Run(new Text(c)))));
        return riga;
    }

    /// <summary>
    /// REQ-31: incorpora l'immagine (PNG) come paragrafo con <see cref="DW.Inline"/>,
    /// scalata sulla larghezza utile della pagina mantenendo le proporzioni.
    /// </summary>
    private static Paragraph ImmagineInquadramento(MainDocumentPart mainPart, string percorsoPng)
    {
        // Adding the part creates the relationship from the main part, and the id read below is
        // what the Blip embeds.
        var partImmagine = mainPart.AddImagePart(ImagePartType.Png);
        using (var flusso = File.OpenRead(percorsoPng))
            partImmagine.FeedData(flusso);

        // The header is read from disk a second time, separately from the data fed into the part.
        var (larghezza, altezza) = LeggiDimensioniPng(percorsoPng);
        // Height over width keeps the proportions, and a zero or negative dimension falls back to
        // a square ratio of 1; e.g. 1600×900 gives 0.5625, so the 16 cm wide picture is 9 cm tall.
        double rapporto = larghezza > 0 && altezza > 0 ? (double)altezza / larghezza : 1.0;
        const double larghezzaAreaCm = 16.0; // area utile pagina (21 cm - 2×2.5 cm di margini)
        double altezzaAreaCm = larghezzaAreaCm * rapporto;

        // English Metric Units, 360000 per centimetre: 16 cm becomes 5760000 and 9 cm 3240000, and
        // the same extents go into both the inline frame and the picture transform so the two
        // agree.
        const long emuPerCm = 360000;
        long cx = (long)(larghezzaAreaCm * emuPerCm);
        long cy = (long)(altezzaAreaCm * emuPerCm);

        var idRelazione = mainPart.GetIdOfPart(partImmagine);

        // An inline drawing sits in the text flow; NoChangeAspect locks the proportions and
        // Stretch with a FillRectangle fills the frame with the whole image.
        var inline = new DW.Inline(
            new DW.Extent { Cx = cx, Cy = cy },
            new DW.EffectExtent { LeftEdge = 0, TopEdge = 0, RightEdge = 0, BottomEdge = 0 },
            new DW.DocProperties { Id = 1U, Name = "EstrattoDisegno" },
            new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
            new A.Graphic(
                new A.GraphicData(
                    new PIC.Picture(
                        new PIC.NonVisualPictureProperties(
                            new PIC.NonVisualDrawingProperties { Id = 0U, Name = "EstrattoDisegno.png" },
                            new PIC.NonVisualPictureDrawingProperties()),
                        new PIC.BlipFill(
                            new A.Blip { Embed = idRelazione },
                            new A.Stretch(new A.FillRectangle())),
                        new PIC.ShapeProperties(
                            new A.Transform2D(
                                new A.Offset { X = 0, Y = 0 },
                                new A.Extents { Cx = cx, Cy = cy }),
                            new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
        {
            // Zero distances leave no gap between the picture and the surrounding text.
            DistanceFromTop = 0U,
            DistanceFromBottom = 0U,
            DistanceFromLeft = 0U,
            DistanceFromRight = 0U,
        };

        // The drawing needs a run inside a paragraph to sit in the body like any other content.
        var drawing = new Drawing(inline);
        return new Paragraph(new Run(drawing));
    }

    /// <summary>
    /// Legge larghezza e altezza (IHDR) di un PNG dai primi 24 byte, senza caricarlo
    /// interamente in memoria.
    /// </summary>
    private static (int Larghezza, int Altezza) LeggiDimensioniPng(string percorso)
    {
        // Twenty-four bytes cover the signature and the width and height fields, and stackalloc
        // keeps this small buffer off the heap.
        Span<byte> intestazione = stackalloc byte[24];
        using (var flusso = File.OpenRead(percorso))
        {
            // A single Read may return fewer bytes than asked; a short read is treated as an
            // unreadable header and yields (0, 0), which the caller turns into a square ratio.
            if (flusso.Read(intestazione) < 24)
                return (0, 0);
        }

        // IHDR: larghezza (4 byte big-endian) e altezza (4 byte big-endian), offset 16 e 20.
        int larghezza = (intestazione[16] << 24) | (intestazione[17] << 16) | (intestazione[18] << 8) | intestazione[19];
        // Bytes are combined most significant first, e.g. 00 00 06 40 gives 1600.
        int altezza = (intestazione[20] << 24) | (intestazione[21] << 16) | (intestazione[22] << 8) | intestazione[23];
        return (larghezza, altezza);
    }
}

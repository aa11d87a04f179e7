/*
 * Root of the document model: one metadata object plus sections in order.
 */
namespace BrireLix.Core.Model;


public sealed class DocumentNode
{   // Dokumentnivå
    public DocumentMetadata Metadata { get; } = new();

    public List<SectionNode> Sections { get; } = new();
}

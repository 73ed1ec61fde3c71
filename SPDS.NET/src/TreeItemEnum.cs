/*
 * A tree entry is either a Folder (default 0) or a Style.
 */
namespace SPDS.NET
{
    public enum TreeItemEnum
    {
        Folder,

        Style,
    }
}

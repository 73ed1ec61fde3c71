/*
 * A tree view node that carries a style's id and entity type plus its item kind, with IsNew and
 * IsModified flags for tracking edits.
 */
using SPDS.NET.Entities;
using System.Windows.Forms;

namespace SPDS.NET
{
  public class TreeNodeExtClass : TreeNode
  {
    public TreeNodeExtClass(long id, EntityTypeEnum type, string text, int imgindex, TreeItemEnum itemtype) : base()
    {
      StyleId = id;
      StyleType = type;
      Text = text;
      ImageIndex = imgindex;
      // The same image is shown whether or not the node is selected.
      SelectedImageIndex = imgindex;
      ItemType = itemtype;
    }

    public long StyleId { get; set; }

    public EntityTypeEnum StyleType { get; set; }

    public TreeItemEnum ItemType { get; set; }

    public bool IsNew = false;

    public bool IsModified = false;
  }
}

/*
 * Holds the joint settings of a DeadJointClass as plain ints, bools and strings for editing, then
 * writes them back. The constructor that takes a DeadJointClass first calls Clear, then copies
 * each shown property, turning booleans into 0/1 and enums into their integer values. TransferData
 * reverses each mapping onto a given DeadJointClass. SetExternalSide and the Change methods edit
 * only the held copy, so nothing reaches the joint until TransferData runs.
 */
using SPDS.NET.Entities;
using SPDS.NET.Properties;
using System;


namespace SPDS.NET
{
  public class DeadJointSymbolsClass
  {
    public DeadJointSymbolsClass()
    {
      Clear();
    }

    public DeadJointSymbolsClass(DeadJointClass dj)
    {
      Clear();
      this.ObjectType = dj.ObjectType;

      this.IsExternalSide = dj.ExternalSide;
      // Convert.ToInt32 turns true into 1 and false into 0, matching the 0/1 form that the toggle
      // methods keep.
      this.Circulation = Convert.ToInt32(dj.Closed);
      this.AssemblyJoint = Convert.ToInt32(dj.Mounting);
      this.ArrowType = (int)dj.ArrowType;
      this.JointKind = (int)dj.JointKind;
      this.SubSignExternal = (int)dj.SubSignExternal;
      this.SubSignInternal = (int)dj.SubSignInternal;
      this.RoughExternal = dj.RoughExternal;
      this.RoughInternal = dj.RoughInternal;
      this.CountText = dj.Count;
      this.IndexText = dj.Number;
      this.CategoryText = dj.Category;
      this.GostNameText = dj.GOST;
      this.DesignationText = dj.Designation;
      this.MethodText = dj.WeldMethod;
      this.CatLenText = dj.LegSize;
      // A non-empty leg size turns Cathet on. TransferData writes the leg size back only while
      // Cathet is set.
      this.Cathet = !string.IsNullOrEmpty(this.CatLenText);
      this.JointLenText = dj.JointSize;
      this.JointStepText = dj.Step;
      this.RoughTextExternal = dj.RoughExternalText;
      this.RoughTextInternal = dj.RoughInternalText;
    }

    public int ObjectType { get; set; }

    public bool IsExternalSide { get; set; }

    /// <summary>
    /// Holds 0 or 1, the integer form of DeadJointClass.Closed; TransferData treats any nonzero
    /// value as true.
    /// </summary>
    public int Circulation { get; set; }

    /// <summary>
    /// Same 0/1 convention, here for DeadJointClass.Mounting.
    /// </summary>
    public int AssemblyJoint { get; set; }

    public int ArrowType { get; set; }

    /// <summary>
    /// Integer value of a RoughnessSignEnum member; TransferData casts it back without a range
    /// check.
    /// </summary>
    public int JointKind { get; set; }

    public int SubSignExternal { get; set; }

    public int SubSignInternal { get; set; }

    public int RoughExternal { get; set; }

    public int RoughInternal { get; set; }

    public bool Cathet { get; set; }

    public string CountText { get; set; }

    public string IndexText { get; set; }

    public string CategoryText { get; set; }

    public string GostNameText { get; set; }

    public string DesignationText { get; set; }

    public string MethodText { get; set; }

    public string CatLenText { get; set; }

    public string JointLenText { get; set; }

    public string JointStepText { get; set; }

    public string RoughTextExternal { get; set; }

    public string RoughTextInternal { get; set; }

    /// <summary>
    /// Writes every held value onto dj, converting the integer flags back to booleans and the
    /// integers back to their enum types.
    /// </summary>
    public void TransferData(DeadJointClass dj)
    {
      dj.ExternalSide = Convert.ToBoolean(this.IsExternalSide);
      dj.ObjectType = this.ObjectType;
      dj.Closed = Convert.ToBoolean(this.Circulation);
      dj.Mounting = Convert.ToBoolean(this.AssemblyJoint);
      dj.ArrowType = (ArrowEnum)(this.ArrowType);
      dj.JointKind = (RoughnessSignEnum)this.JointKind;
      dj.SubSignExternal = (SubsidiarySignEnum)this.SubSignExternal;
      dj.SubSignInternal = (SubsidiarySignEnum)this.SubSignInternal;
      dj.RoughExternal = this.RoughExternal;
      dj.RoughInternal = this.RoughInternal;
      dj.Count = this.CountText;
      dj.Number = this.IndexText;
      dj.Category = this.CategoryText;
      dj.GOST = this.GostNameText;
      dj.Designation = this.DesignationText;
      dj.WeldMethod = this.MethodText;
      dj.LegSize = this.Cathet ? this.CatLenText : string.Empty;
      dj.JointSize = this.JointLenText;
      dj.Step = this.JointStepText;
      dj.RoughExternalText = this.RoughTextExternal;
      dj.RoughInternalText = this.RoughTextInternal;
    }

    /// <summary>
    /// Resets side, flags, roughness values and texts to defaults: external side, all counters 0,
    /// Cathet off and empty strings. ObjectType and ArrowType keep their current values.
    /// </summary>
    public void Clear()
    {
      this.IsExternalSide = true;
      this.Circulation = 0;
      this.AssemblyJoint = 0;
      this.IsExternalSide = true;
      this.JointKind = 0;
      this.SubSignExternal = 0;
      this.SubSignInternal = 0;
      this.RoughExternal = 0;
      this.RoughInternal = 0;
      this.Cathet = false;
      this.CountText = "";
      this.IndexText = "";
      this.CategoryText = "";
      this.GostNameText = "";
      this.DesignationText = "";
      this.MethodText = "";
      this.CatLenText = "";
      this.JointLenText = "";
      this.JointStepText = "";
      this.RoughTextExternal = "";
      this.RoughTextInternal = "";
    }

    /// <summary>
    /// Exchanges the external and internal sub-signs, roughness values and roughness texts. The
    /// swap happens on every call whatever the argument, so two calls restore the original pairing.
    /// </summary>
    public void SetExternalSide(bool isExternalSide)
    {
      IsExternalSide = isExternalSide;
      int ssEx = SubSignExternal;
      int ssIn = SubSignInternal;
      SubSignExternal = ssIn;
      SubSignInternal = ssEx;
      int rEx = RoughExternal;
      int rIn = RoughInternal;
      RoughExternal = rIn;
      RoughInternal = rEx;
      string rtEx = RoughTextExternal;
      string rtIn = RoughTextInternal;
      RoughTextExternal = rtIn;
      RoughTextInternal = rtEx;
    }

    public void ChangeCirculation()
    {
      // Any nonzero value becomes 0 and 0 becomes 1, so the flag stays in the 0/1 range.
      this.Circulation = (this.Circulation != 0) ? 0 : 1;
    }

    public void ChangeAssemblyJoint()
    {
      this.AssemblyJoint = (this.AssemblyJoint != 0) ? 0 : 1;
    }

    public void ChangeCathet()
    {
      // Turning Cathet off keeps CatLenText, so TransferData writes an empty leg size while the
      // text remains ready for turning Cathet on again.
      this.Cathet = !this.Cathet;
    }
  }
}

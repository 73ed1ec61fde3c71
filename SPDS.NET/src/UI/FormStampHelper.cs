/*
 * Picks the stamp-editing form that matches a notes object's stamp identifier and passes it the
 * object's Name. The identifier is normalized first so both spellings of its middle part open the
 * same form. An unknown or missing identifier gives null, so callers must check before showing the
 * result.
 */
using System;
using System.Windows.Forms;
using SPDS.NET.Entities;

namespace SPDS.NET.UI;

internal static class FormStampHelper
{
  public static Form GetFormStamp(this BasicNotesClass bn)
  {
    // The Cyrillic "ТВ" is rewritten to Latin "TB" so identifiers in either alphabet compare equal
    // below. A null bn or StampId leaves stampId null, which matches nothing.
    string stampId = bn?.StampId?.Replace("_ТВ_", "_TB_");

    // Comparisons are ordinal and case-sensitive, so "spds_tb_00" gets no form.
    if (string.Equals(stampId, "SPDS_TB_00", StringComparison.Ordinal))
      return new FormStampTB00(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_01", StringComparison.Ordinal))
      return new FormStampTB01(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_02", StringComparison.Ordinal))
      return new FormStampTB02(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_03", StringComparison.Ordinal))
      return new FormStampTB03(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_04", StringComparison.Ordinal))
      return new FormStampTB04(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_05", StringComparison.Ordinal))
      return new FormStampTB05(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_06", StringComparison.Ordinal))
      return new FormStampTB06(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_07", StringComparison.Ordinal))
      return new FormStampTB07(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_08", StringComparison.Ordinal))
      return new FormStampTB08(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_09", StringComparison.Ordinal))
      return new FormStampTB09(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_10", StringComparison.Ordinal))
      return new FormStampTB10(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_11", StringComparison.Ordinal))
      return new FormStampTB11(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_12", StringComparison.Ordinal))
      return new FormStampTB12(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_13", StringComparison.Ordinal))
      return new FormStampTB13(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_14", StringComparison.Ordinal))
      return new FormStampTB14(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_15", StringComparison.Ordinal))
      return new FormStampTB15(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_16", StringComparison.Ordinal))
      return new FormStampTB16(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_17", StringComparison.Ordinal))
      return new FormStampTB17(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_18", StringComparison.Ordinal))
      return new FormStampTB18(bn.Name);
    if (string.Equals(stampId, "SPDS_TB_19", StringComparison.Ordinal))
      return new FormStampTB19(bn.Name);
    // This line is reached for null input or for any identifier outside SPDS_TB_00 to SPDS_TB_19.
    return null;
  }
}

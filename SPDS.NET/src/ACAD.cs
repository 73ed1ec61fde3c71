/*
 * Fetches the host's current colour settings by calling a native export in accore.dll through
 * P/Invoke. acedGetCurrentColors takes an AcColorSettings by out reference and the native side
 * writes its fields. The caller can then read the two background colours that the struct exposes
 * publicly. The struct mirrors the native one by position, so each field's meaning comes from its
 * place and size in the layout, not from its name. Nothing is cached or shared between calls, and
 * each call produces a fresh struct.
 */
namespace SPDS.NET
{
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    
    /// <summary>
    /// Static and internal: it has no instances and no state, and only code in this assembly can
    /// call it.
    /// </summary>
    internal static class ACAD
    {
        #region [API]

        /// <summary>
        /// The entry point is the export's exact decorated symbol, not a plain name, so the runtime
        /// looks up that literal string in accore.dll the first time the method is called. If the
        /// symbol is not found, the call throws EntryPointNotFoundException. The out parameter lets
        /// native code fill a struct that the caller does not have to initialise, and the bool
        /// result is passed back to the caller as it is.
        /// </summary>
        [DllImport("accore.dll", EntryPoint = "?acedGetCurrentColors@@YA_NPEAUAcColorSettings@@@Z", CallingConvention = CallingConvention.StdCall)]
        [ResourceExposure(ResourceScope.AppDomain)]
        internal static extern bool acedGetCurrentColors(out AcColorSettings cs);

        #endregion

        #region [Structs]

        /// <summary>
        /// The struct has no StructLayout attribute, so C# gives it sequential layout by default,
        /// and native code finds the fields at offsets set by declaration order. There are 89 uint
        /// fields followed by 21 int fields, 4 bytes each, 440 bytes in total. Adding, removing,
        /// reordering or retyping any field, public or private, shifts every later offset, and
        /// native writes would then no longer match the managed fields.
        /// </summary>
        internal struct AcColorSettings
        {
            /// <summary>
            /// Offset 0. Callers can read it after a call has filled it; it holds the raw 32-bit
            /// value that native code wrote, with no conversion here.
            /// </summary>
            public uint dwGfxModelBkColor;

            /// <summary>
            /// Offset 4, the other public colour.
            /// </summary>
            public uint dwGfxLayoutBkColor;

            /// <summary>
            /// All the remaining fields are private, so code outside the struct cannot read them.
            /// They keep their slots so that everything native code writes lands inside the struct
            /// at the offsets it expects.
            /// </summary>
            private uint dwPaperBkColor;

            private uint dwParallelBkColor;

            private uint dwBEditBkColor;

            private uint dwCmdLineBkColor;

            private uint dwPlotPrevBkColor;

            private uint dwSkyGradientZenithColor;

            private uint dwSkyGradientHorizonColor;

            private uint dwGroundGradientOriginColor;

            private uint dwGroundGradientHorizonColor;

            private uint dwEarthGradientAzimuthColor;

            private uint dwEarthGradientHorizonColor;

            private uint dwModelCrossHairColor;

            private uint dwLayoutCrossHairColor;

            private uint dwParallelCrossHairColor;

            private uint dwPerspectiveCrossHairColor;

            private uint dwBEditCrossHairColor;

            private uint dwParallelGridMajorLines;

            private uint dwPerspectiveGridMajorLines;

            private uint dwParallelGridMinorLines;

            private uint dwPerspectiveGridMinorLines;

            private uint dwParallelGridAxisLines;

            private uint dwPerspectiveGridAxisLines;

            private uint dwTextForeColor;

            private uint dwTextBkColor;

            private uint dwCmdLineForeColor;

            private uint dwCmdLineTempPromptBkColor;

            private uint dwCmdLineTempPromptTextColor;

            private uint dwCmdLineCmdOptKeywordColor;

            private uint dwCmdLineCmdOptBkColor;

            private uint dwCmdLineCmdOptHighlightedColor;

            private uint dwAutoTrackingVecColor;

            private uint dwLayoutATrackVecColor;

            private uint dwParallelATrackVecColor;

            private uint dwPerspectiveATrackVecColor;

            private uint dwBEditATrackVecColor;

            private uint dwModelASnapMarkerColor;

            private uint dwLayoutASnapMarkerColor;

            private uint dwParallelASnapMarkerColor;

            private uint dwPerspectiveASnapMarkerColor;

            private uint dwBEditASnapMarkerColor;

            private uint dwModelDftingTooltipColor;

            private uint dwLayoutDftingTooltipColor;

            private uint dwParallelDftingTooltipColor;

            private uint dwPerspectiveDftingTooltipColor;

            private uint dwBEditDftingTooltipColor;

            private uint dwModelDftingTooltipBkColor;

            private uint dwLayoutDftingTooltipBkColor;

            private uint dwParallelDftingTooltipBkColor;

            private uint dwPerspectiveDftingTooltipBkColor;

            private uint dwBEditDftingTooltipBkColor;

            private uint dwModelLightGlyphs;

            private uint dwLayoutLightGlyphs;

            private uint dwParallelLightGlyphs;

            private uint dwPerspectiveLightGlyphs;

            private uint dwBEditLightGlyphs;

            private uint dwModelLightHotspot;

            private uint dwLayoutLightHotspot;

            private uint dwParallelLightHotspot;

            private uint dwPerspectiveLightHotspot;

            private uint dwBEditLightHotspot;

            private uint dwModelLightFalloff;

            private uint dwLayoutLightFalloff;

            private uint dwParallelLightFalloff;

            private uint dwPerspectiveLightFalloff;

            private uint dwBEditLightFalloff;

            private uint dwModelLightStartLimit;

            private uint dwLayoutLightStartLimit;

            private uint dwParallelLightStartLimit;

            private uint dwPerspectiveLightStartLimit;

            private uint dwBEditLightStartLimit;

            private uint dwModelLightEndLimit;

            private uint dwLayoutLightEndLimit;

            private uint dwParallelLightEndLimit;

            private uint dwPerspectiveLightEndLimit;

            private uint dwBEditLightEndLimit;

            private uint dwModelCameraGlyphs;

            private uint dwLayoutCameraGlyphs;

            private uint dwParallelCameraGlyphs;

            private uint dwPerspectiveCameraGlyphs;

            private uint dwModelCameraFrustrum;

            private uint dwLayoutCameraFrustrum;

            private uint dwParallelCameraFrustrum;

            private uint dwPerspectiveCameraFrustrum;

            private uint dwModelCameraClipping;

            private uint dwLayoutCameraClipping;

            private uint dwParallelCameraClipping;

            private uint dwPerspectiveCameraClipping;

            /// <summary>
            /// The type changes from uint to int but the size stays 4 bytes, so this field sits at
            /// byte 356 (89 × 4) and the offsets keep rising by 4.
            /// </summary>
            private int nModelCrosshairUseTintXYZ;

            private int nLayoutCrosshairUseTintXYZ;

            private int nParallelCrosshairUseTintXYZ;

            private int nPerspectiveCrosshairUseTintXYZ;

            private int nBEditCrossHairUseTintXYZ;

            private int nModelATrackVecUseTintXYZ;

            private int nLayoutATrackVecUseTintXYZ;

            private int nParallelATrackVecUseTintXYZ;

            private int nPerspectiveATrackVecUseTintXYZ;

            private int nBEditATrackVecUseTintXYZ;

            private int nModelDftingTooltipBkUseTintXYZ;

            private int nLayoutDftingTooltipBkUseTintXYZ;

            private int nParallelDftingTooltipBkUseTintXYZ;

            private int nPerspectiveDftingTooltipBkUseTintXYZ;

            private int nBEditDftingTooltipBkUseTintXYZ;

            private int nParallelGridMajorLineTintXYZ;

            private int nPerspectiveGridMajorLineTintXYZ;

            private int nParallelGridMinorLineTintXYZ;

            private int nPerspectiveGridMinorLineTintXYZ;

            private int nParallelGridAxisLineTintXYZ;

            private int nPerspectiveGridAxisLineTintXYZ;
        }

        #endregion
    }
}

/* Stand-in for the editor core accore.dll: the display colour settings, of which the stand-in keeps the backgrounds.
   The decorated name of acedGetCurrentColors is mapped onto the function below by a dllentry line of the dllmap. */
#include <stdint.h>
#include <string.h>
static const uint32_t model_bk = 0x00000000, layout_bk = 0x00FFFFFF; /* 0x00BBGGRR: the default backgrounds */
/* BOOL results and arguments are 4-byte ints, as the managed side marshals bool.
   The settings record: 89 colour words and 21 tint flags, model and layout backgrounds first. */
typedef struct { uint32_t colors[89]; int32_t tints[21]; } AcColorSettings;
int acedGetCurrentColors(AcColorSettings *cs) { if (!cs) return 0; memset(cs, 0, sizeof *cs); cs->colors[0] = model_bk; cs->colors[1] = layout_bk; return 1; }
uint32_t standin_get_background(int layout) { return layout ? layout_bk : model_bk; }

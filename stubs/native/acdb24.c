/* Stand-in for the drawing database library acdb24.dll: DBMOD of each database, kept by database pointer.
   The decorated x86/x64 names of acdbSetDbmod are mapped onto the two functions below by dllentry lines of the dllmap. */
#include <stdint.h>
#define MAXDB 256
static void *dbs[MAXDB]; static int mods[MAXDB]; static int count;
static int slot(void *db) { for (int i = 0; i < count; i++) if (dbs[i] == db) return i; if (count == MAXDB) return -1; dbs[count] = db; mods[count] = 0; return count++; }
/* Sets the database's DBMOD; returns 0 (eOk), or 3 (eInvalidInput) for a null database or a full table. */
static int set_dbmod(void *db, int v) { int i = db ? slot(db) : -1; if (i < 0) return 3; mods[i] = v; return 0; }
int acdbSetDbmod_x86(void *db, int v) { return set_dbmod(db, v); }
int acdbSetDbmod_x64(void *db, int v) { return set_dbmod(db, v); }
/* The stand-in database reads its DBMOD here (and sets it through acdbSetDbmod). */
int standin_get_dbmod(void *db) { int i = db ? slot(db) : -1; return i < 0 ? 0 : mods[i]; }

using System;
using System.Linq.Expressions;

namespace SQLite
{
    /// <summary>
    /// Bit flags passed when opening a SQLite connection; values may be combined with OR.
    /// </summary>
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly = 1,
        ReadWrite = 2,
        Create = 4,
        NoMutex = 0x8000,
        FullMutex = 0x10000,
        SharedCache = 0x20000,
        PrivateCache = 0x40000,
        /// <summary>
        /// The protection values share the bits above 0x00100000, so only one of them should be set
        /// at a time.
        /// </summary>
        ProtectionComplete = 0x00100000,
        ProtectionCompleteUnlessOpen = 0x00200000,
        ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
        ProtectionNone = 0x00400000
    }

    [Flags]
    public enum CreateFlags {
        None         = 0,
        ImplicitPK   = 1, // primary key on column named "Id"
        ImplicitIndex= 2, // index on all "xxxId" columns
        /// <summary>
        /// Equals ImplicitPK plus ImplicitIndex, that is 1 plus 2.
        /// </summary>
        AllImplicit  = 3, // do both above
        AutoIncPK    = 4  // force PK field to be auto inc
    }
}

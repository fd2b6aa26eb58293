namespace App.Security
{
    internal sealed partial class CacheStore
    {
        /// <summary>
        /// What the reader's current item is, and what a section item holds. Comment and blank
        /// lines are one kind: the reader marks them Empty and Load reads them as Comment.
        /// </summary>
        internal enum ItemKind
        {
            Empty,
            Section,
            Key,
            Comment = Empty
        }

        internal enum ReadStatus
        {
            Initial,
            Interactive,
            EndOfFile,
            Closed
        }

        internal enum LineMode
        {
            Standard,
            ColonSeparated,
            Lenient
        }

        /// <summary>
        /// Keys may be written only in the Section state, i.e. after a section header.
        /// </summary>
        internal enum WriterState
        {
            Initial,
            Started,
            Section,
            Closed
        }
    }
}

namespace Selsatia.Sollemex.Core.Ui.Reports
{
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Universal.Cap.Scope;

    /// <summary>
    /// A chapter factory.
    /// </summary>
    [ScopeDependency(typeof(IChapterFactory), typeof(ReportScope))]
    public class ChapterFactory : IChapterFactory
    {
        /// <summary>
        /// The root chapter.
        /// </summary>
        private Chapter root;

        /// <summary>
        /// The current chapter.
        /// </summary>
        private Chapter currentChapter;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChapterFactory"/> class.
        /// </summary>
        public ChapterFactory()
        {
            // Create new root chapter.
            this.Clear();
        }

        /// <inheritdoc />
        public string CreateText(string text)
        {
            // Each call takes the next number at the current level, for example "1. " and then "2.
            // ".
            return this.currentChapter.CreateText(text);
        }

        /// <inheritdoc />
        public void StartSubChapter()
        {
            // NOTE that we only need the prefix of parent chapters for now.
            this.currentChapter = new Chapter(0, this.currentChapter);
        }

        /// <inheritdoc />
        public void CloseSubChapter()
        {
            // The root has no parent, so closing more chapters than were opened stays at the root
            // instead of leaving it null.
            this.currentChapter = this.currentChapter.Parent ?? this.root;
        }

        /// <inheritdoc />
        public void Clear()
        {
            // Initialize root and current chapter.
            this.root = new Chapter(0, null);
            // Clearing resets numbering to start again from 1 at the top level.
            this.currentChapter = this.root;
        }

        /// <summary>
        /// A chapter.
        /// </summary>
        protected class Chapter
        {
            /// <summary>
            /// The chapter's prefix.
            /// </summary>
            private readonly string prefix;

            /// <summary>
            /// Initializes a new instance of the <see cref="Chapter" /> class.
            /// </summary>
            /// <param name="index">The chapter index.</param>
            /// <param name="parent">The parent chapter.</param>
            public Chapter(int index, Chapter parent)
            {
                // The index starts at 0, and CreateText increments it before use, so the first
                // title is numbered 1.
                this.Index = index;
                this.Parent = parent;

                // Initialize chapter's prefix;
                this.prefix = this.CreatePrefix();
            }

            /// <summary>
            /// Gets or sets the chapter index.
            /// </summary>
            public int Index { get; set; }

            /// <summary>
            /// Gets the parent chapter.
            /// </summary>
            public Chapter Parent { get; }

            /// <summary>
            /// Creates a text for the chapter.
            /// </summary>
            /// <param name="text">The text.</param>
            /// <returns>An instance of type <see cref="string" />.</returns>
            public string CreateText(string text)
            {
                this.Index++;
                // At the root the prefix is null, and null interpolates as empty, so root titles
                // read "1. text".
                return $"{this.prefix}{this.Index}. {text}";
            }

            /// <summary>
            /// Returns the prefix.
            /// </summary>
            /// <returns>An instance of type <see cref="string" />.</returns>
            public string GetPrefix()
            {
                // Each level appends its current index, for example a grandparent at 1 and a
                // parent at 3 give "1.3.".
                return (this.Parent?.GetPrefix() ?? string.Empty) + $"{this.Index}.";
            }

            /// <summary>
            /// Creates the prefix.
            /// </summary>
            /// <returns>An instance of type <see cref="string" />.</returns>
            private string CreatePrefix()
            {
                return this.Parent?.GetPrefix();
            }
        }
    }
}

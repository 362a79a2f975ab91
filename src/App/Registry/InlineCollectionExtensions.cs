/*
 * Rebuilds a WPF inline collection in place by gathering consecutive Run text and LineBreaks into
 * one string, passing that string through translation, and re-emitting it as Runs separated by
 * LineBreaks. NormalizeInlines walks a snapshot of the old inlines. It flushes the gathered text
 * through AddCollectedText whenever a Hyperlink interrupts it, so each link keeps its position
 * between the text before and after it. Each Hyperlink's own inlines are normalized recursively,
 * and any other inline type throws.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using GalvoNex.OnlineInstaller;

namespace App.Registry
{
    /// <summary>
    /// Extends InlineCollection.
    /// </summary>
    public static class InlineCollectionExtensions
    {
        #region Methods

        /// <summary>
        /// This function rebuilds an inline collection. In
        /// places where multiple Run instances are contiguous, they are
        /// joined into one text, which is then split into runs at line
        /// breaks. Hyperlinks remain seperate entities.
        /// </summary>
        public static void NormalizeInlines(this InlineCollection rqInlines)
        {
            if (rqInlines.Count == 0)
            {
                return;
            }



            string rsCollected = Literals.StringResources.Resource15();
            // The snapshot is taken before Clear because the same collection is then refilled with
            // the rebuilt inlines.
            var qInlines = new List<Inline>(rqInlines);
            
            rqInlines.Clear();



            foreach (Inline qInline in qInlines)
            {
                if (qInline is Run)
                {
                    Run rqRun = (Run)qInline;
                    rsCollected += rqRun.Text;
                    continue;
                }
                else if (qInline is LineBreak)
                {
                    // A line break is stored as the same separator string that AddCollectedText
                    // later splits on, so it comes back out as a LineBreak.
                    rsCollected += Literals.StringResources.Resource127();
                    continue;
                }
                else
                {
                    // The returned value replaces the buffer, so text already flushed is not
                    // emitted a second time.
                    rsCollected = AddCollectedText(rqInlines, rsCollected);

                    if (qInline is Hyperlink)
                    {
                        Hyperlink rqLink = (Hyperlink)qInline;

                        rqLink?.Inlines.NormalizeInlines();
                        rqInlines.Add(rqLink);
                        continue;
                    }
                }

                // Reached only for an inline that is neither a Run, a LineBreak nor a Hyperlink.
                throw new NotImplementedException(Literals.StringResources.Resource128() + qInline.GetType().Name);
            }

            // Flushes any text gathered after the last hyperlink.
            AddCollectedText(rqInlines, rsCollected);
        }



        private static string AddCollectedText(this InlineCollection rqInlines, string rsCollected)
        {
            // When HasText is false, nothing is added and the buffer is returned unchanged.
            if (StringExtensions.HasText(rsCollected))
            {
                rsCollected = Translator.TranslateText(
                    rsCollected.Replace(Literals.StringResources.Resource129(), 
                        Literals.StringResources.Resource130())
                    .Replace(
                        Literals.StringResources.Resource131(), 
                        Literals.StringResources.Resource132()));
                // StringSplitOptions.None keeps empty pieces, so for "a", separator, separator,
                // "b" the lines are "a", "" and "b", giving Run a, LineBreak, LineBreak, Run b.
                StringList rqLines = new StringList(
                    rsCollected, Literals.StringResources.Resource127(), StringSplitOptions.None);

                for (int iLine = 0; iLine < rqLines.Count; ++iLine)
                {
                    if (iLine > 0)
                    {
                        rqInlines.Add(new LineBreak());
                    }

                    string rsLine = rqLines[iLine];

                    // An empty line adds no Run but has already received its LineBreak.
                    if (StringExtensions.HasText(rsLine))
                    {
                        rqInlines.Add(new Run(rsLine));
                    }
                }

                return Literals.StringResources.Resource15();
            }

            return rsCollected;            
        }

        #endregion
    }
}

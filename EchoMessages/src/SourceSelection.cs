/*
 * Holds the selected source value and the list of SourceSelectionChoice entries it is chosen from;
 * the list is kept by reference.
 */
using System.Collections.Generic;

namespace Echo.Messages
{
    public class SourceSelection
    {
        public int Value { get; set; }
        public List<SourceSelectionChoice> SourceSelectionChoices { get; set; }

        public SourceSelection(int value, List<SourceSelectionChoice> choices)
        {
            Value = value;
            SourceSelectionChoices = choices;
        }
    }
}

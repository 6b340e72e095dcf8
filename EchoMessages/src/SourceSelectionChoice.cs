/*
 * One entry in a source selection, made of a numeric value, a readable description and a
 * SourceReference; the constructor's details argument becomes SourceRef.
 */
namespace Echo.Messages
{
    public class SourceSelectionChoice
    {
        public int Value { get; set; }
        public string Description { get; set; }
        public SourceReference SourceRef { get; set; }

        public SourceSelectionChoice(int value, string description, SourceReference details)
        {
            Value = value;
            Description = description;
            SourceRef = details;
        }
    }
}

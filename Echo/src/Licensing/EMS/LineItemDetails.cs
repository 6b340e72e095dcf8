/*
 * Carries the details of one licensed line item: its product and feature names and versions,
 * license model, suite flag and license string. Three constructors cover different starting
 * points: the parameterless one sets nothing, and the other two differ only in whether
 * licenseModel is set.
 */
namespace Echo.Licensing.EMS
{
    public class lineItemDetails
    {
        public string productName { get; set; }
        public string productVersion { get; set; }
        public int lineItemId { get; set; }
        public string featureName { get; set; }
        public string featureVersion { get; set; }
        public string licenseModel { get; set; }
        public bool isSuite { get; set; }
        /// <summary>
        /// No constructor sets this, so it stays null until it is assigned through the property.
        /// </summary>
        public string licenseString { get; set; }

        /// <summary>
        /// Leaves every string null, lineItemId at 0 and isSuite false, for callers that fill
        /// properties one by one.
        /// </summary>
        public lineItemDetails() { }

        /// <summary>
        /// licenseModel and licenseString remain null when this overload is used.
        /// </summary>
        public lineItemDetails(int lineItemId, string productName, string productVersion, string featureName, string featureVersion, bool isSuite)
        {
            this.lineItemId = lineItemId;
            this.productName = productName;
            this.productVersion = productVersion;
            this.featureName = featureName;
            this.featureVersion = featureVersion;
            this.isSuite = isSuite;
        }

        public lineItemDetails(int lineItemId, string productName, string productVersion, string featureName, string featureVersion, string licenseModel, bool isSuite)
        {
            this.lineItemId = lineItemId;
            this.productName = productName;
            this.productVersion = productVersion;
            this.featureName = featureName;
            this.featureVersion = featureVersion;
            this.licenseModel = licenseModel;
            this.isSuite = isSuite;
        }
    }
}

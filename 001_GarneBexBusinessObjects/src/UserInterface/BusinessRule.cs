/*
 * Holds one validation rule as an error message paired with a check delegate, so callers can read
 * IsValid and report ErrorMessage when it is false.
 */
namespace GarneBex.BusinessObjects.UserInterface {

    public class BusinessRule {
        public string ErrorMessage { get; set; }

        public BusinessRuleDelegate RuleDelegate { get; set; }

        /// <summary>
        /// The delegate runs again on every read, so the result is never cached and follows the
        /// current state of whatever it checks; a null RuleDelegate throws here.
        /// </summary>
        public bool IsValid {
            get {
                return RuleDelegate();
            }
        }

        public BusinessRule(string errorMessage, BusinessRuleDelegate ruleDelegate) {
            ErrorMessage = errorMessage;
            RuleDelegate = ruleDelegate;
        }

        /// <summary>
        /// Builds the message from the field name, for example "Amount" gives "The Amount field is
        /// required.", while the delegate alone decides validity.
        /// </summary>
        public static BusinessRule CreateRequiredRule(string fieldName, BusinessRuleDelegate ruleDelegate) {
            return new BusinessRule(string.Format("The {0} field is required.", fieldName), ruleDelegate);
        }
    }
}

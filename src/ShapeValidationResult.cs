/*
 * Carries the pass or fail result that RingShape.Validate computes.
 */
namespace DalreNia.Core
{
    public class ShapeValidationResult
    {
        public ShapeValidationResult(bool isValid)
        {
            IsValid = isValid;
        }

        public bool IsValid { get; private set; }
    }
}

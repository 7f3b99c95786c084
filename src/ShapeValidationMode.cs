/*
 * Selects a validation rule set; Simple is its only member.
 */
namespace DalreNia.Core
{
    public enum ShapeValidationMode
    {
        Simple,
    }
}

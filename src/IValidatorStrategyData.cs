/*
 * MEF metadata view; ValidationAttribute holds the attribute type name that a strategy serves.
 */
namespace Dravofen.ScriptAnnotations
{
    public interface IValidatorStrategyData
    {
        string ValidationAttribute { get; }
    }
}

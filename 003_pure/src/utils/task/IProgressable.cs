/*
 * A unit of work that reports its description and its current and total values, and holds its
 * progress bar.
 */
using JetBrains.Annotations;

namespace pure.utils.task
{
    public interface IProgressable
    {
        string description { get; }
        float currentValue { get; }
        float totalValue { get; }

        [PublicAPI] IProgressBar progressBar { get; set; }
    }
}

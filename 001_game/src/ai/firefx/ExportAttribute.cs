using System;

namespace game.ai.firefx
{
    /// <summary>
    /// Shows a node class or field in the tree editor under a label; fields that share a Row are
    /// laid out on one line, ordered by Column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, Inherited = false)]
    public class ExportAttribute : Attribute
    {
        public readonly string label;

        public ExportAttribute()
        {
        }

        public ExportAttribute(string label)
        {
            this.label = label;
        }
    }

    /// <summary>
    /// A field of a context or input shown while debugging; cleanSetDefault marks a field that
    /// Clean sets back to its default.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ExportFieldAttribute : Attribute
    {
        public bool cleanSetDefault { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RowAttribute : Attribute
    {
        public readonly int row;

        public RowAttribute()
        {
        }

        public RowAttribute(int row)
        {
            this.row = row;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ColumnAttribute : Attribute
    {
        public readonly int column;

        public ColumnAttribute(int column)
        {
            this.column = column;
        }
    }

    /// <summary>
    /// The field's boundaries (a sight or an area) can be edited in the scene view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EditBoundariesAttribute : Attribute
    {
    }
}

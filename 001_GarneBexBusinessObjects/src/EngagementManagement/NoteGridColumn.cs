/*
 * Wraps one NoteColumnType, used as the column key of note search filters; it has no notification
 * or validation.
 */
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.EngagementManagement
{
    public class NoteGridColumn
    {
        public NoteColumnType ColumnType { get; set; }

        public NoteGridColumn()
        {
        }

        public NoteGridColumn(NoteColumnType columnType)
        {
            ColumnType = columnType;
        }
    }
}

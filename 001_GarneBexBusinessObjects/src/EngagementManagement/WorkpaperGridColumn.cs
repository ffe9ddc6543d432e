/*
 * Describes one workpaper grid column as a column type plus a sign-off type, which the
 * two-argument constructor requires when the type is SignOff.
 */
using System;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.EngagementManagement
{
    public class WorkpaperGridColumn
    {
        public WorkpaperColumnType ColumnType { get; set; }
        public EngagementSignOffType SignOffType { get; set; }

        /// <summary>
        /// Skips the sign-off check, so a SignOff column can end up with no sign-off type.
        /// </summary>
        public WorkpaperGridColumn()
        {
        }

        /// <summary>
        /// Passes null as the sign-off type, so calling this with SignOff throws.
        /// </summary>
        public WorkpaperGridColumn(WorkpaperColumnType columnType)
            : this(columnType, null)
        {
        }

        public WorkpaperGridColumn(WorkpaperColumnType columnType, EngagementSignOffType signOffType)
        {
            // Only SignOff columns need a sign-off type; other types accept null.
            if (columnType == WorkpaperColumnType.SignOff && signOffType == null)
                throw new ArgumentNullException("signOffType");

            this.ColumnType = columnType;
            this.SignOffType = signOffType;
        }
    }
}

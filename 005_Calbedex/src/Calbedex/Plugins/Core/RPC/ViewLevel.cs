/*
 * Describes one level for display: a name, an external ID, an optional elevation, the name and
 * external ID of its default drawing, and a user type. LevelMapping.Levels holds a list of these.
 * Unlike LevelInfo, the elevation here is nullable, so a level with no known height reads as null
 * instead of 0.
 */
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewLevel
    {
        private string nameField;
        private string externalIDField;
        /// <summary>
        /// Callers should test HasValue before reading Value, which throws
        /// InvalidOperationException when the elevation is empty.
        /// </summary>
        private Nullable<double> elevationField;
        /// <summary>
        /// The default drawing is carried twice, by name and by external ID, and nothing here keeps
        /// the two consistent.
        /// </summary>
        private string defaultDrawingNameField;
        private string defaultDrawingExternalIDField;
        /// <summary>
        /// Starts as default(LevelUserTypeEnum), the value zero.
        /// </summary>
        private LevelUserTypeEnum userTypeField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string ExternalID
        {
            get
            {
                return this.externalIDField;
            }
            set
            {
                this.externalIDField = value;
            }
        }

        public Nullable<double> Elevation
        {
            get
            {
                return this.elevationField;
            }
            set
            {
                this.elevationField = value;
            }
        }

        public string DefaultDrawingName
        {
            get
            {
                return this.defaultDrawingNameField;
            }
            set
            {
                this.defaultDrawingNameField = value;
            }
        }

        public string DefaultDrawingExternalID
        {
            get
            {
                return this.defaultDrawingExternalIDField;
            }
            set
            {
                this.defaultDrawingExternalIDField = value;
            }
        }

        public LevelUserTypeEnum UserType
        {
            get
            {
                return this.userTypeField;
            }
            set
            {
                this.userTypeField = value;
            }
        }
    }
}

namespace CalneDor.Controls.Mvvm
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    ///     Abstract base class for all VM classes.
    /// </summary>
    public abstract class ViewModelBase : DependencyObject, INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// This holds the names once they are computed; it stays null until PropertyNames is first
        /// read.
        /// </summary>
        private IEnumerable<String> m_propertyNames;

        /// <summary>
        ///     Implements <see cref = "INotifyPropertyChanged.PropertyChanged" />.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Raises <see cref = "PropertyChanged" /> event.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // The handler is read twice, so a handler removed on another thread between the check
            // and the call can give a NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        ///     Gets a value that indicates is there any errors in object.
        /// </summary>
        protected Boolean HasErrors
        {
            get
            {
                // This is true as soon as any listed property reports a non-empty error.
                return !String.IsNullOrEmpty(((IDataErrorInfo) this).Error);
            }
        }

        private IEnumerable<String> PropertyNames
        {
            get
            {
                if (m_propertyNames == null)
                {
                    // GetPropertyNames is called only once per instance. Later changes to that
                    // list are not seen, and a null result means nothing is validated.
                    m_propertyNames = GetPropertyNames() ?? new String[0];
                }

                return m_propertyNames;
            }
        }

        /// <summary>
        ///     Gets validation error for passed property.
        /// </summary>
        /// <param name = "propertyName">Property name to get validation error for.</param>
        /// <returns>Validation error or empty string.</returns>
        protected virtual String GetError(String propertyName)
        {
            return String.Empty;
        }

        /// <summary>
        ///     Returns list of properties which should be validated.
        /// </summary>
        /// <returns>List of properties which should be validated.</returns>
        protected virtual IEnumerable<String> GetPropertyNames()
        {
            return null;
        }

        String IDataErrorInfo.Error
        {
            get
            {
                // Only the first non-empty error, in PropertyNames order, is returned.
                foreach (var propertyName in PropertyNames)
                {
                    var error = GetError(propertyName);

                    if (!String.IsNullOrEmpty(error))
                    {
                        return error;
                    }
                }

                return String.Empty;
            }
        }

        String IDataErrorInfo.this[String propertyName]
        {
            get
            {
                // The indexer does not look at PropertyNames, so any name can be validated.
                return GetError(propertyName);
            }
        }
    }
}

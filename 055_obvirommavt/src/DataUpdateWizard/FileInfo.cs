/*
 * Holds one file's name, type label and directory as a selectable list entry, and notifies
 * listeners when its selection flag changes. Both constructors fill the same three fields and
 * start unselected. Equality compares only directory and file name, so entries differing only in
 * type label count as equal.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace obviro.mm.avt.DataUpdateWizard
{
    public class FileInfo : INotifyPropertyChanged, IEquatable<FileInfo>
    {
        private string _fileName;
        private string _fileType;
        private string _filePath;
        private bool _isSelected;
        
        public string FileName
        {
            get
            {
                return _fileName;
            }
        }

        public string FileType
        {
            get
            {
                return _fileType;
            }
        }
            
        public string FilePath
        {
            get
            {
                return _filePath;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;
                // The event is raised after the field is set so listeners read the new value, and
                // it fires even when the value is unchanged.
                RaisePropertyChanged("IsSelected");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Checks for subscribers first, since invoking an event nobody has subscribed to would
            // throw.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public FileInfo(string fileName, string fileType, string filePath)
        {
            this._fileName = fileName;
            this._fileType = fileType;
            this._filePath = filePath;
            this._isSelected = false;
        }

        /// <summary>
        /// Splits the full path, so "C:\data\a.csv" gives name "a.csv" and directory "C:\data".
        /// </summary>
        public FileInfo(string fileType, string completeFilePath)
        {
            this._fileName = Path.GetFileName(completeFilePath);
            this._fileType = fileType;
            this._filePath = Path.GetDirectoryName(completeFilePath);
            this._isSelected = false;
        }

        public bool Equals(FileInfo other)
        {
            // String equality here is ordinal and case-sensitive.
            return ( this._filePath == other._filePath && this._fileName == other._fileName );
        }
    }
}

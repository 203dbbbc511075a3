/*
 * WPF validation rules that pass only when the bound text, after trimming, names an existing file
 * or an existing folder. A null or non-string value throws in the cast or in Trim, and the rule
 * reports that as a failure with the exception message instead of letting it escape.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Controls;

namespace UiPathCnv.ViewModels
{
    /// <summary>
    /// The <see cref="ValidationRule"/> for file path valadation.
    /// </summary>
    public class FileExistsRule : ValidationRule
    {
        private const string errorMessage = "Invalid file path";
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string text;
            try
            {
                // A null value throws NullReferenceException and a non-string value throws
                // InvalidCastException. Both are caught below.
                text = ((string)value).Trim();
            }
            catch (Exception e) 
            {
                return new ValidationResult(false, $"Invalid file path or {e.Message}");
            }

            // File.Exists is false for empty text, bad paths and folders, so a folder path fails
            // this rule.
            if (!File.Exists(text))
            {
                return new ValidationResult(false, errorMessage);
            }

            return ValidationResult.ValidResult;
        }
    }

    /// <summary>
    /// The <see cref="ValidationRule"/> for the folder path valadation.
    /// </summary>
    public class FolderExistsRule : ValidationRule
    {
        private const string errorMessage = "Invalid folder path";

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string text;
            try
            {
                text = ((string)value).Trim();
            }
            catch (Exception e)
            {
                return new ValidationResult(false, $"Invalid folder path or {e.Message}");
            }

            // Directory.Exists is false for a file path. For example, "  C:\data  " is trimmed to
            // C:\data and passes if that folder exists.
            if (!Directory.Exists(text))
            {
                return new ValidationResult(false, errorMessage);
            }

            return ValidationResult.ValidResult;
        }
    }
}

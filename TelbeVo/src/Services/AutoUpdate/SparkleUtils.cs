/*
 * Holds one shared HTML composite-format template for displaying release notes.
 */
namespace TelbeVo.Services.AutoUpdate
{
  public static class SparkleUtils
  {
    /// <summary>
    /// With string.Format, {3} colors the header, {1} is its right-floated text, {2} the body.
    /// </summary>
    public static readonly string ReleaseNotesTemplate = "<div>\r\n    <div style=\"background: {3}; background-color: {3}; padding: 5px; padding-top: 10px;\">\r\n        <span style=\"float: right; color: black;\">{1}</span>\r\n     </div>\r\n<div style=\"padding: 5px;\">{2}</div></div>";

  }
}

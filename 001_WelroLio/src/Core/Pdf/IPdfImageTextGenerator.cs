/*
 * Declares a call that adds a text or image directive to a directive list.
 */
using System.Collections.Generic;

namespace WelroLio.Core.Pdf
{
    public interface IPdfImageTextGenerator
    {
        void AddDrawTextOrImageDirective(IList<PdfDrawDirective> drawDirectives, PdfDrawTextDirective drawTextDirective);
    }
}

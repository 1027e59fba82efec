/*
 * Checks the pure helpers in Globals: choosing the print source, splitting a printer setting, and
 * detecting empty values.
 */
using System;
using HotelRestPrintServer;
using Xunit;

namespace HotelRestPrintServer.Tests
{
    public class GlobalsTests
    {
        [Fact]
        public void PrintSourceTakesTheRetailDocOnlyForAReceiptWithARetailForm()
        {
            PostoPrinter withRetailForm = new PostoPrinter();
            withRetailForm.TemplatesLian = 7;

            // Only a Receipt with TemplatesLian above zero picks RetailDoc. A default PostoPrinter
            // has TemplatesLian 0, and an Order ignores the retail form.
            Assert.Equal(Globals.PrintSourceEnum.RetailDoc, Globals.PrintSource(Globals.DocType.Receipt, withRetailForm));
            Assert.Equal(Globals.PrintSourceEnum.Order, Globals.PrintSource(Globals.DocType.Receipt, new PostoPrinter()));
            Assert.Equal(Globals.PrintSourceEnum.Order, Globals.PrintSource(Globals.DocType.Order, withRetailForm));
        }

        [Fact]
        public void PrinterSettingSplitsIntoPrinterNameAndFileName()
        {
            // Spaces around both parts are trimmed, and the text after the first ; is the file
            // name.
            Assert.Equal("Kitchen", Globals.PrinterName(" Kitchen ; c:\\out\\kitchen.txt "));
            Assert.Equal("c:\\out\\kitchen.txt", Globals.FileName(" Kitchen ; c:\\out\\kitchen.txt "));

            Assert.Equal("Bar", Globals.PrinterName("Bar"));
            Assert.Equal("", Globals.FileName("Bar"));

            // Null is treated as an empty setting rather than throwing.
            Assert.Equal("", Globals.PrinterName(null));
            Assert.Equal("", Globals.FileName(null));
        }

        [Fact]
        public void IsNullOrZeroIsTrueOnlyForMissingEmptyOrZeroValues()
        {
            Assert.True(Globals.IsNullOrZero(null));
            Assert.True(Globals.IsNullOrZero(DBNull.Value));
            Assert.True(Globals.IsNullOrZero(""));
            Assert.True(Globals.IsNullOrZero(0));
            Assert.True(Globals.IsNullOrZero(0.0m));

            Assert.False(Globals.IsNullOrZero(5));
            Assert.False(Globals.IsNullOrZero(-1L));
            Assert.False(Globals.IsNullOrZero("PC1"));
            // A DateTime never counts as zero, whatever its value; -1L shows that any non-zero
            // number counts as set.
            Assert.False(Globals.IsNullOrZero(new DateTime(2014, 5, 22)));
        }
    }
}

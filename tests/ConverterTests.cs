/*
 * Checks both enum converters. A single name is parsed ignoring case, and an unknown name throws
 * an ArgumentException. A comma list is parsed part by part in order, and a trailing comma, which
 * leaves an empty part, throws.
 */
using System;
using System.Collections.Generic;
using EvdaZa;
using Xunit;

namespace EvdaZa.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void EnumValueConverterParsesNameIgnoringCaseAndRejectsUnknownName()
        {
            var converter = new EnumValueConverter<DragDropOrientations>();

            // The mixed-case spelling still matches VerticalScroll.
            Assert.Equal(DragDropOrientations.VerticalScroll, converter.ConvertFrom("verticalSCROLL"));
            Assert.Throws<ArgumentException>(() => converter.ConvertFrom("Diagonal"));
        }

        [Fact]
        public void EnumValueListConverterParsesEachPartAndRejectsEmptyPart()
        {
            var converter = new EnumValueListConverter<DragDropOrientations>();

            var values = (IList<DragDropOrientations>)converter.ConvertFrom("verticalInsert,HorizontalScroll");

            Assert.Equal(new[] { DragDropOrientations.VerticalInsert, DragDropOrientations.HorizontalScroll }, values);
            // The part after the trailing comma is empty, so the whole list is rejected.
            Assert.Throws<ArgumentException>(() => converter.ConvertFrom("VerticalInsert,"));
        }
    }
}

// Stand-in for the DataMatrix encoder class of IEC16022Sharp (only its helpers are in src/), written from TagTool's calls; the encoding is done by ZXing.Net.
namespace IEC16022Sharp
{
    using System.Drawing;
    using ZXing;
    using ZXing.Datamatrix;
    using ZXing.Datamatrix.Encoder;

    public class DataMatrix
    {
        private const int MODULE_SIZE = 10;

        private Bitmap m_Image;

        /// <summary>
        /// EncodingType lists the encodations in ZXing's order after NotDef, which leaves the choice to
        /// ZXing. The symbol is always square; each module becomes a 10-pixel block with a one-module
        /// white border.
        /// </summary>
        public DataMatrix(string data, EncodingType enc)
        {
            var options = new DatamatrixEncodingOptions { Margin = 0, SymbolShape = SymbolShapeHint.FORCE_SQUARE };
            if (enc != EncodingType.NotDef)
                options.DefaultEncodation = (int)enc - 1;

            var writer = new BarcodeWriter { Format = BarcodeFormat.DATA_MATRIX, Options = options };
            using (var modules = writer.Write(data))
                m_Image = DMImgUtility.SimpleResizeBmp(modules, MODULE_SIZE, MODULE_SIZE);
        }

        public Bitmap Image
        {
            get { return m_Image; }
        }
    }
}

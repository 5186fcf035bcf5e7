/*
 * Groups six SinglePin settings for an external flash bus: chip select, clock and four data lines.
 * The settings start either zeroed or copied field by field from a UserSetDfu.
 */
namespace MeltaTec
{
    public class ExFlashPin
    {
        public SinglePin cs;
        public SinglePin clk;
        public SinglePin io0;
        public SinglePin io1;
        public SinglePin io2;
        public SinglePin io3;

        public ExFlashPin()
        {
            cs = new SinglePin();
            clk = new SinglePin();
            io0 = new SinglePin();
            io1 = new SinglePin();
            io2 = new SinglePin();
            io3 = new SinglePin();
        }
        /// <summary>
        /// Copies the type, pin index and mux for each line, while every new pin keeps Reserved at
        /// zero. A null userSet throws NullReferenceException at the first copy.
        /// </summary>
        public ExFlashPin(UserSetDfu userSet)
        {
            cs = new SinglePin();
            clk = new SinglePin();
            io0 = new SinglePin();
            io1 = new SinglePin();
            io2 = new SinglePin();
            io3 = new SinglePin();
            cs.ioType = userSet.cs_io_type;
            cs.ioPinIdx = userSet.cs_io_pin;
            cs.ioPinMux = userSet.cs_io_mux;

            clk.ioType = userSet.clk_io_type;
            clk.ioPinIdx = userSet.clk_io_pin;
            clk.ioPinMux = userSet.clk_io_mux;

            // io0 takes the miso settings and io1 takes the mosi settings.
            io0.ioType = userSet.miso_io_type;
            io0.ioPinIdx = userSet.miso_io_pin;
            io0.ioPinMux = userSet.miso_io_mux;

            io1.ioType = userSet.mosi_io_type;
            io1.ioPinIdx = userSet.mosi_io_pin;
            io1.ioPinMux = userSet.mosi_io_mux;

            io2.ioType = userSet.io2_io_type;
            io2.ioPinIdx = userSet.io2_io_pin;
            io2.ioPinMux = userSet.io2_io_mux;

            io3.ioType = userSet.io3_io_type;
            io3.ioPinIdx = userSet.io3_io_pin;
            io3.ioPinMux = userSet.io3_io_mux;
        }
    }
}

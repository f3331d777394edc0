/*
 * Declares SqlSugar entity classes nested inside Model, each bound by SugarTable to one database
 * table. No property carries a SugarColumn attribute, so every property maps to the column of the
 * same name. Several column names recur across tables, noted on the classes below.
 */
using SqlSugar;

namespace SyriBex.Request
{
    /// <summary>
    /// Model has no members of its own and serves only as the enclosing scope, so each entity is
    /// referenced as Model.GTSPModel, Model.SPXXModel and so on.
    /// </summary>
    public class Model
    {
        /// <summary>
        /// SP_ID and DEPTID share their names with columns in SPXXModel and BMModel.
        /// </summary>
        [SugarTable("GTSP")]
        public class GTSPModel
        {


            public int BJ_UPDOWN { get; set; }


            public int SP_ID { get; set; }


            public int DEPTID { get; set; }


            /// <summary>
            /// STOCK_DAY through XSSL are decimal, so fractional values are kept without binary
            /// rounding.
            /// </summary>
            public decimal STOCK_DAY { get; set; }


            public decimal STOCK_NOW { get; set; }


            public decimal LSDJ { get; set; }


            public decimal XSSL { get; set; }
        }
        /// <summary>
        /// SP_ID also appears in GTSPModel, SPPACKModel and SPBARCODEModel, and HTH also appears in
        /// RYXX_HTModel.
        /// </summary>
        [SugarTable("SPXX")]
        public class SPXXModel
        {


            public int SP_ID { get; set; }


            public string BZ { get; set; }


            public int PACKED { get; set; }


            public string SPFL { get; set; }


            public int SB { get; set; }


            public string NAME { get; set; }


            public string HH { get; set; }


            public string SPGG { get; set; }


            public string SPCODE { get; set; }


            /// <summary>
            /// This single BARCODE column sits alongside SPBARCODEModel, which pairs SP_ID with
            /// BARCODE in a table of its own.
            /// </summary>
            public string BARCODE { get; set; }


            public string UNIT { get; set; }


            public string SPTYPE { get; set; }


            public string PSFS { get; set; }


            public string URL { get; set; }


            public int HTH { get; set; }


            public int STATUS { get; set; }

        }
        /// <summary>
        /// Has only two columns, an int JLBH and a string CUR_VAL, so any numeric setting read from
        /// CUR_VAL reaches the caller as text.
        /// </summary>
        [SugarTable("BFCONFIG")]
        public class BFCONFIGModel
        {


            public int JLBH { get; set; }


            public string CUR_VAL { get; set; }

        }
        /// <summary>
        /// QUANTITY is decimal while ITEMCODE and SP_ID are int.
        /// </summary>
        [SugarTable("SPPACK")]
        public class SPPACKModel
        {


            public decimal QUANTITY { get; set; }


            public int ITEMCODE { get; set; }


            public int SP_ID { get; set; }

        }
        [SugarTable("SPFL_SMG")]
        public class SPFL_SMGModel
        {


            public string SPFL { get; set; }


            public string NAME { get; set; }


            public int JC { get; set; }


            public int BJ_SY { get; set; }


            public int SPFLID { get; set; }

        }
        [SugarTable("SPSB")]
        public class SPSBModel
        {


            public int SBID { get; set; }


            public string NAME { get; set; }


            public string PYM { get; set; }

        }
        /// <summary>
        /// FDBH here carries the same name as the FDBH columns of FDDATABASEModel, FDDEFModel and
        /// CHANNEL_B2CSPXSMModel.
        /// </summary>
        [SugarTable("BM")]
        public class BMModel
        {


            public string BMDM { get; set; }


            public int DEPTID { get; set; }


            public int BMJB { get; set; }


            public int FDBH { get; set; }


            public string DEPT_NAME { get; set; }

        }
        /// <summary>
        /// Holds DB_ADDR, USERID and PASSWORD as plain string columns. Its FDINX column also
        /// appears in B2C_MDDYModel.
        /// </summary>
        [SugarTable("FDDATABASE")]
        public class FDDATABASEModel
        {


            public string B2CSHDM { get; set; }


            public string B2CSHMC { get; set; }


            public string DB_ADDR { get; set; }


            public string USERID { get; set; }


            public string PASSWORD { get; set; }


            public int FDBH { get; set; }


            public int FDINX { get; set; }
        }
        [SugarTable("B2C_MDDY")]
        public class B2C_MDDYModel
        {


            public int MDID { get; set; }


            public int FDINX { get; set; }


            public string MDDM { get; set; }


            public string MDMC { get; set; }


            public string YT { get; set; }

        }
        [SugarTable("SPBARCODE")]
        public class SPBARCODEModel
        {


            public int SP_ID { get; set; }


            public string BARCODE { get; set; }

        }
        [SugarTable("FDDEF")]
        public class FDDEFModel
        {


            public int FDBH { get; set; }


            public string FDMC { get; set; }

        }
        [SugarTable("CHANNEL_B2CSPXSM")]
        public class CHANNEL_B2CSPXSMModel
        {


            public int CHANNEL { get; set; }


            public int XSMSP_ID { get; set; }


            public int FDBH { get; set; }


            public int SXBJ { get; set; }

        }
        /// <summary>
        /// Pairs PERSON_ID, also a column of RYXXModel, with HTH, also a column of SPXXModel.
        /// </summary>
        [SugarTable("RYXX_HT")]
        public class RYXX_HTModel
        {


            public int PERSON_ID { get; set; }


            public int HTH { get; set; }

        }
        [SugarTable("RYXX")]
        public class RYXXModel
        {


            public int PERSON_ID { get; set; }


            public string RYDM { get; set; }

        }
        [SugarTable("DZKH_FWFL")]
        public class DZKH_FWFLModel
        {


            public string FWDM { get; set; }


            public string FWMC { get; set; }


            public int JC { get; set; }


            public int FWID { get; set; }

        }

    }
}

namespace ServiceReference {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CrmSoapHeader {
        
        private string userIdField;
        
        private string passwordField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UserId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CrmRuleItem {
        
        private int inxField;
        
        private double valueXField;
        
        private double valueYField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int inx {
            get {
                return this.inxField;
            }
            set {
                this.inxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double valueX {
            get {
                return this.valueXField;
            }
            set {
                this.valueXField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double valueY {
            get {
                return this.valueYField;
            }
            set {
                this.valueYField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CrmPromBillItemDesc {
        
        private int billTypeField;
        
        private int promIdField;
        
        private string promDescField;
        
        private int billIdField;
        
        private int ruleIdField;
        
        private string ruleDescField;
        
        private int couponTypeField;
        
        private string couponNameField;
        
        private int decTypeField;
        
        private double limitOfferMoneyField;
        
        private double beginSaleMoneyField;
        
        private int addupSaleMoneyTypeField;
        
        private CrmRuleItem[] itemsField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int BillType {
            get {
                return this.billTypeField;
            }
            set {
                this.billTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int PromId {
            get {
                return this.promIdField;
            }
            set {
                this.promIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string PromDesc {
            get {
                return this.promDescField;
            }
            set {
                this.promDescField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int BillId {
            get {
                return this.billIdField;
            }
            set {
                this.billIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int RuleId {
            get {
                return this.ruleIdField;
            }
            set {
                this.ruleIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string RuleDesc {
            get {
                return this.ruleDescField;
            }
            set {
                this.ruleDescField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int CouponType {
            get {
                return this.couponTypeField;
            }
            set {
                this.couponTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string CouponName {
            get {
                return this.couponNameField;
            }
            set {
                this.couponNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public int decType {
            get {
                return this.decTypeField;
            }
            set {
                this.decTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public double limitOfferMoney {
            get {
                return this.limitOfferMoneyField;
            }
            set {
                this.limitOfferMoneyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public double beginSaleMoney {
            get {
                return this.beginSaleMoneyField;
            }
            set {
                this.beginSaleMoneyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public int AddupSaleMoneyType {
            get {
                return this.addupSaleMoneyTypeField;
            }
            set {
                this.addupSaleMoneyTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=12)]
        public CrmRuleItem[] items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class SaleMoneyLeftWhenPromCalc {
        
        private string addupTypeDescField;
        
        private string promotionNameField;
        
        private string couponTypeNameField;
        
        private string ruleNameField;
        
        private double saleMoneyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string AddupTypeDesc {
            get {
                return this.addupTypeDescField;
            }
            set {
                this.addupTypeDescField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string PromotionName {
            get {
                return this.promotionNameField;
            }
            set {
                this.promotionNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string CouponTypeName {
            get {
                return this.couponTypeNameField;
            }
            set {
                this.couponTypeNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string RuleName {
            get {
                return this.ruleNameField;
            }
            set {
                this.ruleNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public double SaleMoney {
            get {
                return this.saleMoneyField;
            }
            set {
                this.saleMoneyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class OfferCoupon {
        
        private int couponTypeField;
        
        private string couponTypeNameField;
        
        private string validDateField;
        
        private double offerMoneyField;
        
        private double balanceField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int CouponType {
            get {
                return this.couponTypeField;
            }
            set {
                this.couponTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string CouponTypeName {
            get {
                return this.couponTypeNameField;
            }
            set {
                this.couponTypeNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ValidDate {
            get {
                return this.validDateField;
            }
            set {
                this.validDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public double OfferMoney {
            get {
                return this.offerMoneyField;
            }
            set {
                this.offerMoneyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public double Balance {
            get {
                return this.balanceField;
            }
            set {
                this.balanceField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RSaleBillArticleCoupon {
        
        private int couponTypeField;
        
        private int articleInxField;
        
        private double sharedMoneyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int CouponType {
            get {
                return this.couponTypeField;
            }
            set {
                this.couponTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ArticleInx {
            get {
                return this.articleInxField;
            }
            set {
                this.articleInxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double SharedMoney {
            get {
                return this.sharedMoneyField;
            }
            set {
                this.sharedMoneyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RSaleBillArticleCent {
        
        private int articleInxField;
        
        private double centField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int ArticleInx {
            get {
                return this.articleInxField;
            }
            set {
                this.articleInxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double Cent {
            get {
                return this.centField;
            }
            set {
                this.centField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RSaleBillPayment {
        
        private string payTypeCodeField;
        
        private double payMoneyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string PayTypeCode {
            get {
                return this.payTypeCodeField;
            }
            set {
                this.payTypeCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double PayMoney {
            get {
                return this.payMoneyField;
            }
            set {
                this.payMoneyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CouponPayback {
        
        private int couponTypeField;
        
        private string couponTypeNameField;
        
        private double payMoneyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int CouponType {
            get {
                return this.couponTypeField;
            }
            set {
                this.couponTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string CouponTypeName {
            get {
                return this.couponTypeNameField;
            }
            set {
                this.couponTypeNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double PayMoney {
            get {
                return this.payMoneyField;
            }
            set {
                this.payMoneyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class OfferBackCoupon {
        
        private int couponTypeField;
        
        private string couponTypeNameField;
        
        private string validDateField;
        
        private double offerMoneyField;
        
        private double balanceField;
        
        private double differenceField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int CouponType {
            get {
                return this.couponTypeField;
            }
            set {
                this.couponTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string CouponTypeName {
            get {
                return this.couponTypeNameField;
            }
            set {
                this.couponTypeNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ValidDate {
            get {
                return this.validDateField;
            }
            set {
                this.validDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public double OfferMoney {
            get {
                return this.offerMoneyField;
            }
            set {
                this.offerMoneyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public double Balance {
            get {
                return this.balanceField;
            }
            set {
                this.balanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public double Difference {
            get {
                return this.differenceField;
            }
            set {
                this.differenceField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RSaleBillArticlePromFlag {
        
        private int articleInxField;
        
        private bool joinPromCentField;
        
        private bool joinOfferCouponField;
        
        private bool joinDecMoneyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int ArticleInx {
            get {
                return this.articleInxField;
            }
            set {
                this.articleInxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool JoinPromCent {
            get {
                return this.joinPromCentField;
            }
            set {
                this.joinPromCentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool JoinOfferCoupon {
            get {
                return this.joinOfferCouponField;
            }
            set {
                this.joinOfferCouponField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool JoinDecMoney {
            get {
                return this.joinDecMoneyField;
            }
            set {
                this.joinDecMoneyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RSaleBillArticleDecMoney {
        
        private int articleInxField;
        
        private double decMoneyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int ArticleInx {
            get {
                return this.articleInxField;
            }
            set {
                this.articleInxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double DecMoney {
            get {
                return this.decMoneyField;
            }
            set {
                this.decMoneyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CouponPayment {
        
        private int vipIdField;
        
        private int couponTypeField;
        
        private double payMoneyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int VipId {
            get {
                return this.vipIdField;
            }
            set {
                this.vipIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int CouponType {
            get {
                return this.couponTypeField;
            }
            set {
                this.couponTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double PayMoney {
            get {
                return this.payMoneyField;
            }
            set {
                this.payMoneyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CashCardPayment {
        
        private int cardIdField;
        
        private double payMoneyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int CardId {
            get {
                return this.cardIdField;
            }
            set {
                this.cardIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double PayMoney {
            get {
                return this.payMoneyField;
            }
            set {
                this.payMoneyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CouponPayLimit {
        
        private int couponTypeField;
        
        private double limitMoneyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int CouponType {
            get {
                return this.couponTypeField;
            }
            set {
                this.couponTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double LimitMoney {
            get {
                return this.limitMoneyField;
            }
            set {
                this.limitMoneyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class Coupon {
        
        private int couponTypeField;
        
        private string couponTypeNameField;
        
        private string validDateField;
        
        private double balanceField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int CouponType {
            get {
                return this.couponTypeField;
            }
            set {
                this.couponTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string CouponTypeName {
            get {
                return this.couponTypeNameField;
            }
            set {
                this.couponTypeNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ValidDate {
            get {
                return this.validDateField;
            }
            set {
                this.validDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public double Balance {
            get {
                return this.balanceField;
            }
            set {
                this.balanceField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CashCard {
        
        private int cardIdField;
        
        private string cardCodeField;
        
        private int cardTypeIdField;
        
        private double balanceField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int CardId {
            get {
                return this.cardIdField;
            }
            set {
                this.cardIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string CardCode {
            get {
                return this.cardCodeField;
            }
            set {
                this.cardCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int CardTypeId {
            get {
                return this.cardTypeIdField;
            }
            set {
                this.cardTypeIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public double Balance {
            get {
                return this.balanceField;
            }
            set {
                this.balanceField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ArticleVipDisc {
        
        private double discRateField;
        
        private double multiDiscRateField;
        
        private int precisionTypeField;
        
        private int discCombinationTypeField;
        
        private int discBillIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double DiscRate {
            get {
                return this.discRateField;
            }
            set {
                this.discRateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double MultiDiscRate {
            get {
                return this.multiDiscRateField;
            }
            set {
                this.multiDiscRateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int PrecisionType {
            get {
                return this.precisionTypeField;
            }
            set {
                this.precisionTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int DiscCombinationType {
            get {
                return this.discCombinationTypeField;
            }
            set {
                this.discCombinationTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int DiscBillId {
            get {
                return this.discBillIdField;
            }
            set {
                this.discBillIdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class DeptArticleCode {
        
        private string deptCodeField;
        
        private string articleCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string DeptCode {
            get {
                return this.deptCodeField;
            }
            set {
                this.deptCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ArticleCode {
            get {
                return this.articleCodeField;
            }
            set {
                this.articleCodeField = value;
            }
        }
    }
}

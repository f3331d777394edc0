namespace ServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class VipInfoUpdated : object {
        
        private int cardIdField;
        
        private string mobileField;
        
        private string addressField;
        
        private string eMailField;
        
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
        public string Mobile {
            get {
                return this.mobileField;
            }
            set {
                this.mobileField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string EMail {
            get {
                return this.eMailField;
            }
            set {
                this.eMailField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Contract : object {
        
        private string contractNoField;
        
        private string levelField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string ContractNo {
            get {
                return this.contractNoField;
            }
            set {
                this.contractNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Level {
            get {
                return this.levelField;
            }
            set {
                this.levelField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVipCard", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetVipCardRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int condType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string condValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string cardCodeToCheck;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string verifyCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public Contract[] ContractItems;
        
        public GetVipCardRequest() {
        }
        
        public GetVipCardRequest(CrmSoapHeader CrmSoapHeader, int condType, string condValue, string cardCodeToCheck, string verifyCode, Contract[] ContractItems) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.condType = condType;
            this.condValue = condValue;
            this.cardCodeToCheck = cardCodeToCheck;
            this.verifyCode = verifyCode;
            this.ContractItems = ContractItems;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVipCardResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetVipCardResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool GetVipCardResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public VipCard vipCard;
        
        public GetVipCardResponse() {
        }
        
        public GetVipCardResponse(bool GetVipCardResult, string msg, VipCard vipCard) {
            this.GetVipCardResult = GetVipCardResult;
            this.msg = msg;
            this.vipCard = vipCard;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVipCardToOfferCoupon", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetVipCardToOfferCouponRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int serverBillId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int condType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string condValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string cardCodeToCheck;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string verifyCode;
        
        public GetVipCardToOfferCouponRequest() {
        }
        
        public GetVipCardToOfferCouponRequest(CrmSoapHeader CrmSoapHeader, int serverBillId, int condType, string condValue, string cardCodeToCheck, string verifyCode) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.serverBillId = serverBillId;
            this.condType = condType;
            this.condValue = condValue;
            this.cardCodeToCheck = cardCodeToCheck;
            this.verifyCode = verifyCode;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVipCardToOfferCouponResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetVipCardToOfferCouponResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool GetVipCardToOfferCouponResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public VipCard vipCard;
        
        public GetVipCardToOfferCouponResponse() {
        }
        
        public GetVipCardToOfferCouponResponse(bool GetVipCardToOfferCouponResult, string msg, VipCard vipCard) {
            this.GetVipCardToOfferCouponResult = GetVipCardToOfferCouponResult;
            this.msg = msg;
            this.vipCard = vipCard;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateVipInfo", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpdateVipInfoRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public VipInfoUpdated vipInfo;
        
        public UpdateVipInfoRequest() {
        }
        
        public UpdateVipInfoRequest(CrmSoapHeader CrmSoapHeader, VipInfoUpdated vipInfo) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.vipInfo = vipInfo;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateVipInfoResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpdateVipInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool UpdateVipInfoResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        public UpdateVipInfoResponse() {
        }
        
        public UpdateVipInfoResponse(bool UpdateVipInfoResult, string msg) {
            this.UpdateVipInfoResult = UpdateVipInfoResult;
            this.msg = msg;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateVipCent", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpdateVipCentRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int vipId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public double updateCent;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int updateType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string storeCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string posId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public int billId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public string remark;
        
        public UpdateVipCentRequest() {
        }
        
        public UpdateVipCentRequest(CrmSoapHeader CrmSoapHeader, int vipId, double updateCent, int updateType, string storeCode, string posId, int billId, string remark) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.vipId = vipId;
            this.updateCent = updateCent;
            this.updateType = updateType;
            this.storeCode = storeCode;
            this.posId = posId;
            this.billId = billId;
            this.remark = remark;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateVipCentResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpdateVipCentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool UpdateVipCentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        public UpdateVipCentResponse() {
        }
        
        public UpdateVipCentResponse(bool UpdateVipCentResult, string msg) {
            this.UpdateVipCentResult = UpdateVipCentResult;
            this.msg = msg;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetArticleVipDisc", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetArticleVipDiscRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int vipId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int vipType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string storeCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public DeptArticleCode[] articles;
        
        public GetArticleVipDiscRequest() {
        }
        
        public GetArticleVipDiscRequest(CrmSoapHeader CrmSoapHeader, int vipId, int vipType, string storeCode, DeptArticleCode[] articles) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.vipId = vipId;
            this.vipType = vipType;
            this.storeCode = storeCode;
            this.articles = articles;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetArticleVipDiscResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetArticleVipDiscResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool GetArticleVipDiscResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public ArticleVipDisc[] discs;
        
        public GetArticleVipDiscResponse() {
        }
        
        public GetArticleVipDiscResponse(bool GetArticleVipDiscResult, string msg, ArticleVipDisc[] discs) {
            this.GetArticleVipDiscResult = GetArticleVipDiscResult;
            this.msg = msg;
            this.discs = discs;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCashCard", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetCashCardRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int condType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string condValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string cardCodeToCheck;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string verifyCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string storeCode;
        
        public GetCashCardRequest() {
        }
        
        public GetCashCardRequest(CrmSoapHeader CrmSoapHeader, int condType, string condValue, string cardCodeToCheck, string verifyCode, string password, string storeCode) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.condType = condType;
            this.condValue = condValue;
            this.cardCodeToCheck = cardCodeToCheck;
            this.verifyCode = verifyCode;
            this.password = password;
            this.storeCode = storeCode;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCashCardResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetCashCardResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool GetCashCardResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public CashCard cashCard;
        
        public GetCashCardResponse() {
        }
        
        public GetCashCardResponse(bool GetCashCardResult, string msg, CashCard cashCard) {
            this.GetCashCardResult = GetCashCardResult;
            this.msg = msg;
            this.cashCard = cashCard;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVipCoupon", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetVipCouponRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int condType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string condValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string cardCodeToCheck;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string verifyCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string storeCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public bool requireValidDate;
        
        public GetVipCouponRequest() {
        }
        
        public GetVipCouponRequest(CrmSoapHeader CrmSoapHeader, int condType, string condValue, string cardCodeToCheck, string verifyCode, string storeCode, bool requireValidDate) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.condType = condType;
            this.condValue = condValue;
            this.cardCodeToCheck = cardCodeToCheck;
            this.verifyCode = verifyCode;
            this.storeCode = storeCode;
            this.requireValidDate = requireValidDate;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVipCouponResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetVipCouponResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool GetVipCouponResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int vipId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string vipCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public Coupon[] coupons;
        
        public GetVipCouponResponse() {
        }
        
        public GetVipCouponResponse(bool GetVipCouponResult, string msg, int vipId, string vipCode, Coupon[] coupons) {
            this.GetVipCouponResult = GetVipCouponResult;
            this.msg = msg;
            this.vipId = vipId;
            this.vipCode = vipCode;
            this.coupons = coupons;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVipCouponToPay", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetVipCouponToPayRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int condType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string condValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string cardCodeToCheck;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string verifyCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string storeCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public int serverBillId;
        
        public GetVipCouponToPayRequest() {
        }
        
        public GetVipCouponToPayRequest(CrmSoapHeader CrmSoapHeader, int condType, string condValue, string cardCodeToCheck, string verifyCode, string storeCode, int serverBillId) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.condType = condType;
            this.condValue = condValue;
            this.cardCodeToCheck = cardCodeToCheck;
            this.verifyCode = verifyCode;
            this.storeCode = storeCode;
            this.serverBillId = serverBillId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVipCouponToPayResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetVipCouponToPayResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool GetVipCouponToPayResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int vipId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string vipCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public Coupon[] coupons;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public CouponPayLimit[] payLimits;
        
        public GetVipCouponToPayResponse() {
        }
        
        public GetVipCouponToPayResponse(bool GetVipCouponToPayResult, string msg, int vipId, string vipCode, Coupon[] coupons, CouponPayLimit[] payLimits) {
            this.GetVipCouponToPayResult = GetVipCouponToPayResult;
            this.msg = msg;
            this.vipId = vipId;
            this.vipCode = vipCode;
            this.coupons = coupons;
            this.payLimits = payLimits;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVipCouponPayLimit", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetVipCouponPayLimitRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int vipType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int serverBillId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int[] couponTypes;
        
        public GetVipCouponPayLimitRequest() {
        }
        
        public GetVipCouponPayLimitRequest(CrmSoapHeader CrmSoapHeader, int vipType, int serverBillId, int[] couponTypes) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.vipType = vipType;
            this.serverBillId = serverBillId;
            this.couponTypes = couponTypes;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVipCouponPayLimitResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetVipCouponPayLimitResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool GetVipCouponPayLimitResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public CouponPayLimit[] payLimits;
        
        public GetVipCouponPayLimitResponse() {
        }
        
        public GetVipCouponPayLimitResponse(bool GetVipCouponPayLimitResult, string msg, CouponPayLimit[] payLimits) {
            this.GetVipCouponPayLimitResult = GetVipCouponPayLimitResult;
            this.msg = msg;
            this.payLimits = payLimits;
        }
    }
}

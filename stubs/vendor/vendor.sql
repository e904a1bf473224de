-- 替身: 厂商平台服务器 (Service1.asmx / NestService.asmx) 的数据库。厂商原来在 SQL Server 上的表
-- (NestB2B, purchasedata, sq_nest360r 等库) 在这里放进项目的同一个 PostgreSQL 库 nestcms,
-- 与项目自己的表 (db/schema.sql) 并列; 由 run.sh 在 db/schema.sql 之后载入。
-- 标识符不加引号, 由 PostgreSQL 折成小写 (DataTable 取列不分大小写)。
-- Serial 是厂商的授权服务器的表: 替身服务对它永远答 "没有这一行", 不管表里存了什么。

-- 网站登记 (Service1.InsertCompanyItem / AllSeach_Data "where [ID]=CID"), 也是采购平台的公司
-- (NestService.Handle360Info 插入 ShopType 3 的行, GetCompanyInfo 按 NestCid 读)
create table CompanyItem (
    ID serial primary key,
    CompanyName text default '',
    Url text default '',
    Title text default '',
    Info text default '',
    keyname1 text default '',
    keyname2 text default '',
    keyname3 text default '',
    Xuleihao text default '',                -- 网站的产品序列号
    UserID integer,                          -- 负责审核的厂商员工
    State integer not null default 0,        -- 0 = 新登记, 等待厂商审核; 其他值由厂商审核时设置
    IsDel integer not null default 0,
    ShopType integer not null default 0,     -- 3 = 采购平台上的公司
    NestCid integer,                         -- 采购平台公司对应的网站登记 ID
    createtime timestamp not null default now()
);

-- 审核员工的工作量: 调用方取 c 最小的 UserID
create view VIEW_sh_CompanyItem as
    select UserID, count(*) as c from CompanyItem where UserID is not null group by UserID;

-- 网站的三个主关键词 (pm 1..3), 等厂商审核
create table Guest (
    ID serial primary key,
    GuestName text default '',
    Lxr text default '',
    Email text default '',
    Phone text default '',
    Address text default '',
    URL text default '',
    Remark text default '',
    state integer not null default 0,
    pm integer not null default 0,
    UserID integer,
    CID integer not null default 0,
    TypeID integer not null default 0,
    createtime timestamp not null default now()
);

-- 序列号登记 (授权服务器; 替身永远答没有)
create table Serial (
    ID serial primary key,
    xlh text default '',
    Cid integer not null default 0,
    createtime timestamp not null default now()
);

-- 网站公司的省市 (Link_We)
create table Company_other (
    ID serial primary key,
    cid integer not null,
    province text default '',
    city text default ''
);

-- 站内消息: SendType 0 = 厂商发给网站的消息 (v_messageleft), 1 = 网站发出的消息 (SendMsgForCms, v_messagesend)
create table Message (
    ID serial primary key,
    CompanyID integer not null,
    CompanyName text default '',
    Title text default '',
    Content text default '',
    mobile text default '',
    SendType integer not null default 0,
    IsRead integer not null default 0,
    createtime timestamp not null default now()
);

create view v_messageleft as
    select ID, CompanyID, Title, Content, IsRead, createtime from Message where SendType = 0;

create view v_messagesend as
    select ID, CompanyID as cid, CompanyName, Content, mobile, createtime from Message where SendType = 1;

-- 手机推送记录 (NestService.PushSend)
create table PushLog (
    ID serial primary key,
    cid text default '',
    message text default '',
    appname text default '',
    createtime timestamp not null default now()
);

-- 行业列表 (NestService.Getplatlist; Company.hangye 存 id)
create table PlatList (
    id serial primary key,
    type text default ''
);

-- 序列号的版本订单 (NestService.GetOrderInfo)
create table OrderInfo (
    ID serial primary key,
    xlh text default '',
    tname text default '',                   -- 版本名
    otime timestamp,                         -- 服务开始
    endtime timestamp                        -- 服务到期
);

-- 后台帮助 (NestService.GetCmsHelpListMethod); Memo 由调用方 UrlDecode
create table CmsHelp (
    ID serial primary key,
    MenuName text default '',
    KeyCode text default '',
    KeyName text default '',
    Memo text default ''
);

-- 采购平台会员 ([purchasedata].[dbo].[PU_Member])
create table PU_Member (
    ID text primary key,
    UserName text default '',
    CompanyName text default '',
    Pwd text default '',
    RegisterTime timestamp,
    CID integer not null default 0,          -- CompanyItem.ID (采购平台公司)
    IsDel text default '0',
    Xlh text default '',
    AppUrl text default '',
    MemberType text default '',
    NickName text default ''
);

-- 询价单 ([NestB2B].[dbo].[B2B_Inquiry]); 调用方写入的都是字符串, 时间以外都存 text
create table B2B_Inquiry (
    ID text primary key,
    UserID text default '',
    UserName text default '',
    InqueryTitle text default '',
    InqueryType text default '',
    CreateTime timestamp,
    ExpirationDate text default '',
    RecieverAddress text default '',
    IsRevenue text default '',
    IsTicket text default '',
    Remark text default '',
    MainBusiness text default '',
    IsBrand text default '',
    Cycle text default '',
    Area text default '',
    Payment text default '',
    ProductCategory text default '',
    ReceiptDate text default '',
    Calculation text default '',
    Documentation text default '',
    Quotations text default '',
    PublicDemand text default '',
    IsCaiGou text default '',
    Temp2 text default ''
);

-- 询价单的产品明细 ([NestB2B].[dbo].[B2B_InquiryDetail])
create table B2B_InquiryDetail (
    ID text primary key,
    InquiryID text default '',
    CID text default '',
    ProductID text default '',
    Category text default '',
    ProductNum text default '',
    Unit text default '',
    Remark text default '',
    Price text default '',
    IsDel text default '0',
    Temp1 text default '',
    PictureAttach1 text default '',
    PictureAttach2 text default '',
    PictureAttach3 text default '',
    FileAttach1 text default '',
    FileAttach2 text default '',
    FileAttach3 text default '',
    Temp2 text default '',
    Temp3 text default ''
);

insert into PlatList (type) values
    ('机械设备'), ('电子电工'), ('五金工具'), ('化工塑料'), ('纺织服装'), ('建筑建材'), ('其他行业');

insert into CmsHelp (MenuName, KeyCode, KeyName, Memo) values
    ('网站信息', 'companyinfo', '网站名称', '填写网站名称、网址和三个主关键词后保存, 厂商审核通过前网站名称和网址不能再改。'),
    ('产品管理', 'products', '产品', '先建产品分类, 再在分类下添加产品; 推荐的产品显示在首页。');

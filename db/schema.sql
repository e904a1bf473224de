CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

-- nest.admin 本地数据库 (PostgreSQL 15)。标识符不加引号, 由 PostgreSQL 折成小写。
-- 每张表第一列是 serial 主键 (数据层用 insert ... returning id / update ... where id = ...)。
-- IsDel/IsDele: 0 正常, 1 删除 (调用方用 IsDel="0" 过滤, 用 ToString()=="1" 比较)。

-- 商家参数 (CDataCache.Company 的 needitem 别名列都在这里)
create table Company (
    ID serial primary key,
    CID integer not null default 0,          -- 平台公司ID, int.Parse / Convert.ToInt32; 0 = 尚未在平台登记
    Xuleihao text default '',                -- 产品序列号 (DES 加密, 见 SecurityClass)
    CompanyName text default '',
    Url text default '',
    css text default '',                     -- 模板目录
    hangye integer not null default 0,       -- 行业, "0" = 未选
    KeyName1 text default '',
    KeyName2 text default '',
    KeyName3 text default '',
    Title text default '',
    Info text default '',
    company_gk text default '',
    LogoPath text default '',
    Phone text default '',
    Email text default '',
    qq text default '',
    rname text default '',
    zw text default '',
    fax text default '',
    Address text default '',
    default_name text default '',
    zip text default '',
    sex integer                              -- 1 先生, 其他 女士, 空 = 未填
);

-- 网站信息 (与 Company 合并进 CDataCache.Company)
create table Info (
    ID serial primary key,
    begintime timestamp default now(),
    beianhao text default ''
);

-- 后台用户 (Session["UserData"] 是这一行); Pwd 明文比较
create table Users (
    ID serial primary key,
    UserName text default '',
    Pwd text default '',
    IsDel integer not null default 0
);

-- 三个主关键词 (ID 1..3); f: '' 未提交, '2' 已提交, '0'/'1' 已审核 (只读)
create table KeyInfo (
    ID serial primary key,
    KeyName text default '',
    f text default ''
);

create table ProductType (
    ID serial primary key,
    TypeName text default '',
    ParentID integer not null default 0,
    tj integer not null default 0,           -- 排序
    Info text default '',
    Contents text default '',                -- 目录名
    Path text default '',                    -- 图片 ('/uploads/cp/'+path)
    IsDel integer not null default 0
);

create table Products (
    ID serial primary key,
    ProductName text default '',
    Code text default '',
    TypeID1 integer not null default 0,
    TypeID2 integer not null default 0,
    Spec text default '',
    Price numeric,
    pp text default '',
    Remark text default '',
    yyfw text default '',
    IndexTj integer not null default 0,      -- 首页推荐
    TypeTj integer not null default 0,       -- 分类推荐
    Contents text default '',                -- 静态页名
    BeginTime timestamp default now(),
    Path text default '',                    -- 主图
    FilePath text default '',
    IsDel integer not null default 0,
    xg text default '',
    px integer not null default 0,
    indextjpx integer not null default 0,
    typetjpx integer not null default 0,
    AliOfferId text default ''               -- 1688 offerId (AccessHelp.checkField)
);

create table NewsType (
    ID serial primary key,
    TypeName text default '',
    ParentID integer not null default 0,
    px integer not null default 0,
    Contents text default '',                -- BasePage.GetChnCharInfo 的 contents
    IsDel integer not null default 0
);

create table News (
    ID serial primary key,
    TypeID integer not null default 0,
    title text default '',
    Contents text default '',
    begintime timestamp default now(),
    IsDel integer not null default 0
);

-- 关于我们 (/about/)
create table gs_gkgg (
    ID serial primary key,
    title text default '',
    IsDel integer not null default 0
);

-- 广告/横幅/logo 图片, typeid 0..3
create table gg_list (
    ID serial primary key,
    typeid integer not null default 0,
    LogoPath text default '',
    LogoUrl text default '',
    sm text default '',
    IsDel integer not null default 0
);

create table CompanyMap (
    ID serial primary key,
    IsDel integer not null default 0
);

-- 下载文件 (Comm/UploadFiles 清空 Path)
create table FileInfo (
    ID serial primary key,
    Path text default ''
);

-- 附件 (ProPicShow 建表语句的列; Comm/UploadPic)
create table Attachment (
    ID serial primary key,
    RefTableName text default '',
    RefTableID integer not null default 0,
    AttachName text default '',
    AttachExt text default '',
    AttachPath text default '',
    AddTime timestamp default now(),
    AttachType integer not null default 0,
    Remark text default '',
    IsDel integer not null default 0,
    AttachOldName text default ''
);

-- 1688 类目缓存 (AccessHelp.CreateMDBTable; 读时 (bool) 强转)
create table AliCategory (
    ID serial primary key,
    supportMixWholesale boolean not null default false,
    applySpu boolean not null default false,
    supportSKUPrice boolean not null default false,
    supportOnlineTrade boolean not null default false,
    batchPost boolean not null default false,
    spuPriceExt boolean not null default false,
    leaf boolean not null default false,
    applyRealPrice boolean not null default false,
    tradeType integer not null default 0,
    catsId integer not null default 0,
    catsName text default '',
    parentCats text default '',              -- 逗号分隔的父类目ID
    catsDescription text default ''
);

-- 1688 橱窗商品 (Ts = 毫秒时间戳)
create table NInventory (
    Id serial primary key,
    IdProduct integer not null default 0,    -- Products.ID
    Subject text default '',
    Details text default '',
    Unit text default '',
    PriceUnit text default '',
    IsSkuOffer boolean not null default false,
    IsSkuTradeSupported boolean not null default false,  -- ToString() == "True"
    UpdateTime timestamp default now(),
    Ts bigint not null default 0,
    OfferId text default '',                 -- 1688 offerId (库存服务下载时写)
    Amount integer not null default 0
);

create table NPriceRange (
    Id serial primary key,
    IdNInventory integer not null default 0,
    Price numeric,
    Range text default '',                   -- "a-b" 或 "≥a"
    ConvertPrice numeric,
    UpdateTime timestamp default now(),
    Ts bigint not null default 0
);

create table NProductFeature (
    Id serial primary key,
    IdNInventory integer not null default 0,
    Fid bigint,                              -- 1688 属性ID
    Unit text default '',
    MValues text default '',
    Name text default '',
    MValue text default '',
    UpdateTime timestamp default now(),
    Ts bigint not null default 0
);

create table NSku (
    Id serial primary key,
    IdNInventory integer not null default 0,
    SpecId text default '',                  -- 1688 SKU (库存服务下载时写)
    Attributes text default '',
    Price numeric,
    Amount integer not null default 0
);

create table NSkuChild (
    Id serial primary key,
    IdNSku integer not null default 0
);

create table NImage (
    Id serial primary key
);

-- 长尾词 (nestcmsseo / lorvonixseo 直接 SQL)
create table ProLtWords (
    ID serial primary key,
    PID integer not null default 0,          -- Products.ID
    LtWords text default '',
    IsFront integer not null default 0,
    IsDele integer not null default 0
);

create table ProTypeLtWords (
    ID serial primary key,
    TID integer not null default 0,          -- ProductType.ID
    LtWords text default '',
    IsFront integer not null default 0,
    IsDele integer not null default 0
);

create table NewsKey (
    ID serial primary key,
    IsDele integer not null default 0
);

-- 初始数据 (空库, serial 从 1 开始)
insert into Company (CID, Xuleihao, CompanyName, Url, css) values (0, 'wTops5Z6+/odGQS6/kfFRg==', '我的公司', '127.0.0.1:8080', 'default');
insert into Info (beianhao) values ('');
insert into Users (UserName, Pwd) values ('admin', 'nestcms');   -- ID 1 = 超级管理员; 默认密码由 desktop 提示修改
insert into KeyInfo (KeyName, f) values ('', ''), ('', ''), ('', '');   -- ID 1..3

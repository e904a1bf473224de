-- 替身: 1688 开放平台 (Ali1688.cs) 的表: 授权码与令牌 (Kind code / access / refresh), 各店铺 (会员登录名 LoginId) 的商品与 SKU, 相册与图片
create table AliGrant (
    Token text primary key,
    Kind text not null,
    AppKey text default '',
    LoginId text not null,
    Expires timestamp not null
);
create table AliOffer (
    OfferId bigserial primary key,
    LoginId text not null,
    CategoryId bigint not null default 0,
    Subject text not null default '',
    Details text default '',
    Unit text default '件',
    Price numeric,
    PriceRanges text default '',             -- 起批量:价格;起批量:价格 ...
    Amount integer not null default 0,
    ImageUris text default '',
    SkuTradeSupport boolean not null default false,
    UpdateTime timestamp default now()
);
create table AliSku (
    Id serial primary key,
    OfferId bigint not null,
    SpecId text default '',
    Attributes text default '',              -- 颜色:红;尺码:L
    Price numeric,
    Amount integer not null default 0
);
create table AliAlbum (
    Id bigserial primary key,
    LoginId text not null,
    Name text not null,
    Authority integer not null default 1,
    CreateDate timestamp default now()
);
create table AliImage (
    Id bigserial primary key,
    AlbumId bigint not null,
    Name text default '',
    Bytes bytea,
    CreateTime timestamp default now()
);

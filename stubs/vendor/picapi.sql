-- 替身: 厂商图片服务 (PicApi) 的表: 图片类型与各网站的资质图片 (IsCheck 0 未审核, 1 已审核, 2 已作废)
create table PicType (
    ID serial primary key,
    pictypename text not null
);
create table SiteCertiPic (
    ID serial primary key,
    cid text not null,
    PicType integer not null,
    PicTitle text default '',
    PicPath text default '',
    IsCheck integer not null default 0,
    Checker text default '',
    CheckDate timestamp
);
insert into PicType (pictypename) values ('营业执照'), ('资质证书'), ('荣誉证书');

-- 替身: 微博服务 (CommonLibrary.CWeibo, stubs/CWeibo.cs) 把要发的微博记在这里, 不发出去。
create table WeiboPost (
    ID serial primary key,
    UserName text not null,                  -- 绑定的微博账号
    Text text not null,
    ImgUrl text not null,
    PostTime timestamp not null default now()
);
